using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as Unity would: loads the first scene, NRSplash, builds each scene it knows when
/// it loads, and runs frames. Commands from standard input: "tap NAME" (tap the collider of that
/// name), "wait SECONDS" and "quit"; after each it prints the active scene and the texts on screen.
/// PlayerPrefs are kept in a file (the first argument, else prefs.txt in the user's data folder).
/// </summary>
public static class Program
{
    /// <summary>Game time that passes after a tap, as a player would pause, so a sliding menu settles.</summary>
    const float AfterTap = 1.5f;

    public static int Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player", "prefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
        PlayerPrefs.FilePath = prefs;
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene("NRSplash");
        EngineHost.Run(AfterTap);
        Print();

        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            if (words[0] == "quit") Application.Quit();
            else if (words[0] == "tap" && words.Length == 2)
            {
                if (EngineHost.TapObject(words[1].Trim())) EngineHost.Run(AfterTap);
                else Console.WriteLine("no button named " + words[1].Trim() + " on screen");
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                float seconds;
                if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) EngineHost.Run(seconds);
                else Console.WriteLine("wait takes a number of seconds");
            }
            else if (words[0].Length > 0) Console.WriteLine("commands: tap NAME, wait SECONDS, quit");
            if (!Application.quitRequested) Print();
        }
        PlayerPrefs.Save();
        return 0;
    }

    static void Print()
    {
        Console.WriteLine("== scene: " + SceneManager.GetActiveScene().name);
        foreach (string text in Scenes.TextsOnScreen()) Console.WriteLine("   " + text.Replace("\n", " / "));
        List<string> buttons = Scenes.ButtonsOnScreen();
        if (buttons.Count > 0) Console.WriteLine("   buttons: " + string.Join(", ", buttons));
        foreach (string error in EngineHost.Errors) Console.WriteLine("   error: " + error.Split('\n')[0]);
        EngineHost.Errors.Clear();
    }
}
