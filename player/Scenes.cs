/*
 * Builds in code the objects of each scene the console player knows, and reads back what a player
 * would see. Program calls Build on every scene load, so a scene's objects exist before the engine
 * runs its frames. Menu lays rows out as texts, sliders and named colliders, and BuildStartGame
 * gives StartGameInit its references to them. After each command Program prints TextsOnScreen and
 * ButtonsOnScreen. Both filter through OnScreen against the main camera and list items from the
 * top down, so the printed button names are the names a "tap" command takes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The objects of the scenes the start program knows, built as Unity would load them: the first
/// scene (NRSplash, with the singletons that keep themselves across scenes: audio, medals and the
/// ad-free clock that the store shows), the Loading scene, and the start screen (StartGame) with its
/// menus, their named buttons and texts. Scenes are not otherwise written; for any other scene it says which was loaded.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Gets the loaded scene's name; a scene not named here gets no objects at all, only the
    /// printed note.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene == "NRSplash") BuildSplash();
        else if (scene == "Loading") new GameObject("LoadingDirector").AddComponent<LoadingDirector>();
        else if (scene == "StartGame") BuildStartGame();
        else Console.WriteLine("(scene " + scene + " loaded: its objects are engine assets, not built here)");
    }

    static void BuildSplash()
    {
        new GameObject("SplashDirector").AddComponent<SplashDirector>();
        AudioDirector audio = EngineHost.Wire(new GameObject("_AudioDirector").AddComponent<AudioDirector>());
        audio.audSource = audio.gameObject.AddComponent<AudioSource>();
        audio.musSource = audio.gameObject.AddComponent<AudioSource>();
        new GameObject("_MedalSystem").AddComponent<MedalSystem>();
        AdFreeClock clock = new GameObject("_AdFreeClock").AddComponent<AdFreeClock>();
        // The text sits on its own child because ShowFreeTime switches the text's object off when
        // no time is left; on the clock's own object that would also stop the Update that counts
        // down.
        clock.clockText = new GameObject("AdFreeTime").AddComponent<TextMesh>();
        clock.clockText.transform.SetParent(clock.transform);
    }

    static void BuildStartGame()
    {
        Camera();
        StartGameInit start = new GameObject("StartGameInit").AddComponent<StartGameInit>();
        start.scroller = Text("Scroller", new Vector3(0f, -4.6f, -1f), null);
        start.versionNum = Text("Version", new Vector3(-2.2f, 4.8f, -1f), null);
        start.betatext = Text("BetaText", new Vector3(2.2f, 4.8f, -1f), null);
        start.nextMenuPos = new Vector3(0.698f, 2.4f, -1f);
        start.quitButtonRef = Button("QuitButton", new Vector3(2.4f, -3.6f, -1f), null);
        start.mainMenu = Menu("MainMenu", new[] { "GameType", "Settings", "MyUpgrades", "HighScores", "Store", "NR", "Facebook", "Feedback", "Button-ShowHints" });
        start.gameTypeMenu = Menu("GameTypeMenu", new[] { "ViewArcade", "2-Player", "Campaign", "Tutorial", "BackToMain" });
        // Traced: "#0" at row 0 becomes Text0 at y -0.8, and the pair at row 1 becomes two buttons
        // at y -1.6, x -1.2 and +1.2.
        start.arcadeDiff = Menu("ArcadeMenu", new[] { "#0", "Arcade-LessDiff Arcade-MoreDiff", "StartArcade", "#1", "ArcadeResume", "BackToMain" });
        start.twoPlayerOptions = Menu("TwoPlayerMenu", new[] { "#0", "RoundsLeft RoundsRight", "#1", "TilesLeft TilesRight", "#2", "SkillsLeft SkillsRight", "2PStart", "BackToMain" });
        start.tutorialOptions = Menu("TutorialMenu", new[] { "#0", "TutorialsWhichLeft TutorialsWhichRight", "StartTutorial", "BackFromTut" });
        // "Music" and "Sound" become captions, but "Tutorial" is in StartButtons and becomes a
        // button; Slider0 sits under the Music caption and Slider1 under Sound.
        start.gameOptions = Menu("SettingsMenu", new[] { "Music", "=0", "MusicLeft MusicRight", "Sound", "=1", "SoundLeft SoundRight", "#0", "TutorialsLeft TutorialsRight", "Tutorial", "BackToMain" });
        EngineHost.Wire(start);
    }

    static void Camera()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera, which OnScreen measures
        // against.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
    }

    static TMPro.TextMeshPro Text(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        // With a null parent the object stays at the scene root, where localPosition is the world
        // position.
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go.AddComponent<TMPro.TextMeshPro>();
    }

    static GameObject Button(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        // ArtifactDirector only reacts to raycast hits on colliders with this tag, so every built
        // button carries it.
        go.tag = "Button_Restart";
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        // The box collider is what a tap's raycast hits and what ButtonsOnScreen lists by name.
        go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.6f, 0.2f);
        return go;
    }

    /// <summary>
    /// A menu prefab: one row a line, top down. "#n" is the n-th text that the start screen writes,
    /// "=n" the n-th volume slider, a plain word a caption, and names separated by spaces the buttons
    /// of that row.
    /// </summary>
    static GameObject Menu(string name, string[] rows)
    {
        GameObject menu = EngineHost.Prefab(name);
        GenericTextMeshHolder holder = menu.AddComponent<GenericTextMeshHolder>();
        List<TMPro.TextMeshPro> texts = new List<TMPro.TextMeshPro>();
        List<SliderControl> sliders = new List<SliderControl>();
        for (int i = 0; i < rows.Length; i++)
        {
            // Rows step 0.8 down from the menu's origin, starting one step below it: row 0 at y
            // -0.8, row 3 at -3.2.
            Vector3 at = new Vector3(0f, -0.8f * (i + 1), 0f);
            string row = rows[i];
            // Texts are collected in row order, so the index in holder.tmpros follows the order of
            // the "#" rows, not the digit in the name.
            if (row.StartsWith("#")) texts.Add(Text("Text" + row.Substring(1), at, menu.transform));
            else if (row.StartsWith("=")) sliders.Add(Slider("Slider" + row.Substring(1), at, menu.transform));
            else if (Array.IndexOf(StartButtons, row.Split(' ')[0]) < 0) Text(row, at, menu.transform).text = row;
            else
            {
                string[] names = row.Split(' ');
                // With one name the button is centred; otherwise the first goes to x -1.2 and each
                // later one to +1.2.
                for (int b = 0; b < names.Length; b++)
                    Button(names[b], at + new Vector3(names.Length == 1 ? 0f : (b == 0 ? -1.2f : 1.2f), 0f, 0f), menu.transform);
            }
        }
        holder.tmpros = texts.ToArray();
        holder.sliders = sliders.ToArray();
        // Menus built here have no TextMesh texts; the array is empty rather than null.
        holder.texts = new TextMesh[0];
        return menu;
    }

    /// <summary>
    /// A row becomes buttons only when its first name is in this list, otherwise a caption;
    /// right-hand partners such as Arcade-MoreDiff or RoundsRight need not be listed because only
    /// the first name is looked up.
    /// </summary>
    static readonly string[] StartButtons = { "GameType", "Settings", "MyUpgrades", "HighScores", "Store", "NR", "Facebook", "Feedback", "Button-ShowHints", "ViewArcade", "2-Player", "Campaign", "Tutorial", "BackToMain", "Arcade-LessDiff", "StartArcade", "ArcadeResume", "RoundsLeft", "TilesLeft", "SkillsLeft", "2PStart", "TutorialsWhichLeft", "StartTutorial", "BackFromTut", "MusicLeft", "SoundLeft", "TutorialsLeft" };

    /// <summary>A volume slider with six steps, 0/5 to 5/5, one for each 0.2 of volume.</summary>
    static SliderControl Slider(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        SliderControl slider = go.AddComponent<SliderControl>();
        slider.displaySprite = go.AddComponent<SpriteRenderer>();
        // Until something enables the renderer and sets a sprite, TextsOnScreen skips this slider.
        slider.displaySprite.enabled = false;
        slider.sliderValues = new Sprite[6];
        // These names are what TextsOnScreen prints for a shown slider, for example "volume 3/5".
        for (int i = 0; i < 6; i++) slider.sliderValues[i] = new Sprite { name = "volume " + i + "/5" };
        return slider;
    }

    static bool OnScreen(Component c)
    {
        Camera cam = UnityEngine.Camera.main;
        // With no main camera, for example in the splash scene where none is built here,
        // everything counts as in view.
        if (cam == null) return true;
        Vector3 v = cam.WorldToViewportPoint(c.transform.position);
        // Only x and y of the viewport point are tested, so an object behind the camera can also
        // pass.
        return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
    }

    /// <summary>The texts of active objects in view, top down, without their colour tags; shown volume sliders too.</summary>
    public static List<string> TextsOnScreen()
    {
        List<KeyValuePair<Component, string>> found = new List<KeyValuePair<Component, string>>();
        foreach (TMPro.TextMeshPro t in UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>()) found.Add(new KeyValuePair<Component, string>(t, t.text));
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) found.Add(new KeyValuePair<Component, string>(t, t.text));
        foreach (UILabel t in UnityEngine.Object.FindObjectsOfType<UILabel>()) found.Add(new KeyValuePair<Component, string>(t, t.text));
        foreach (SliderControl s in UnityEngine.Object.FindObjectsOfType<SliderControl>())
            if (s.displaySprite.enabled && s.displaySprite.sprite != null) found.Add(new KeyValuePair<Component, string>(s, s.displaySprite.sprite.name));
        // Empty texts are dropped, so slots blanked with string.Empty, as ArtifactUnit.ClearAll
        // does, print nothing.
        found.RemoveAll(f => string.IsNullOrEmpty(f.Value) || !OnScreen(f.Key));
        // Sorted by descending world y so the topmost prints first; List.Sort is not stable, so
        // items at equal height have no fixed order.
        found.Sort((a, b) => b.Key.transform.position.y.CompareTo(a.Key.transform.position.y));
        // Strips tags in angle brackets and the [RRGGBB] and [-] colour codes: "[00FF00]You have
        // successfully acquired the artifact:[-]" prints as "You have successfully acquired the
        // artifact:".
        return found.ConvertAll(f => Regex.Replace(f.Value, "<[^>]*>|\\[[0-9A-Fa-f]{6}\\]|\\[-\\]", string.Empty));
    }

    /// <summary>The names of the active colliders in view, top down.</summary>
    public static List<string> ButtonsOnScreen()
    {
        List<Collider> found = new List<Collider>(UnityEngine.Object.FindObjectsOfType<Collider>());
        // Disabled colliders are dropped as well as those out of view.
        found.RemoveAll(c => !c.enabled || !OnScreen(c));
        found.Sort((a, b) => b.transform.position.y.CompareTo(a.transform.position.y));
        // Object names are what "tap NAME" matches; two buttons with the same name appear twice.
        return found.ConvertAll(c => c.name);
    }
}
