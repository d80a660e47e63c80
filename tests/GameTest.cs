using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from an empty engine, empty PlayerPrefs and a fixed random seed.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        Random.InitState(1);
        AdsStandIn.Clear();
        StoreStandIn.Clear();
    }
}
