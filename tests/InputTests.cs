/*
 * Drives NRinput with queued touches, one engine step per phase, to show when it reports a tap and
 * where.
 */
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    [Fact]
    public void NRinputSeesATapWhenItEnds()
    {
        NRinput input = new NRinput();
        EngineHost.QueueTouches(new Touch(0, new Vector2(100, 200), TouchPhase.Began));
        EngineHost.Step();
        // The frame a touch begins counts as a touch start, not yet as a tap.
        Assert.False(input.NRGetTouchDown());
        Assert.True(input.NRGetTouchBegan());

        EngineHost.QueueTouches(new Touch(0, new Vector2(100, 200), TouchPhase.Ended));
        EngineHost.Step();
        Assert.True(input.NRGetTouchDown());
        Assert.Equal(new Vector3(100, 200, 0), input.GetTouchLocation());
    }
}
