using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the start tests share: the unlocks a saved game holds, and what the player sees on the
/// start screen.
/// </summary>
public static class StartScenes
{
    /// <summary>Saves these unlock slots at 999, as the game saves progress (GameUnlock.SaveGame).</summary>
    public static void SavedUnlocks(params int[] slots)
    {
        GameUnlock unlocks = new GameUnlock();
        foreach (int slot in slots) unlocks.SetUnlock(slot, 999);
        unlocks.SaveGame();
    }

    /// <summary>The texts on screen, as the start program prints them.</summary>
    public static List<string> Shown() { return Scenes.TextsOnScreen(); }
}
