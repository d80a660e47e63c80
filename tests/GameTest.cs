using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine, empty PlayerPrefs, a fixed random seed and unpaid
/// stores. When the game loads a scene, the builder the test gave for it runs (OnScene); the
/// start program's scenes (NRSplash, Loading, StartGame) are built as the start program builds them.
/// </summary>
public abstract class GameTest
{
    static Dictionary<string, Action> builders = new Dictionary<string, Action>();

    static GameTest()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Action build;
            if (builders.TryGetValue(scene.name, out build)) build();
            else Scenes.Build(scene.name);
        };
    }

    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        AdsStandIn.Clear();
        StoreStandIn.Clear();
        builders = new Dictionary<string, Action>();
    }

    /// <summary>Builds this scene's objects whenever the game loads it.</summary>
    protected static void OnScene(string name, Action build) { builders[name] = build; }

    /// <summary>Loads a scene as the game would and runs the frame that loads it.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Step();
    }

    /// <summary>Launches the game from its first scene and runs until the start screen has settled.</summary>
    protected static void Launch()
    {
        Load("NRSplash");
        EngineHost.Run(2f);
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>A camera tagged MainCamera at z = -10, as the scenes have.</summary>
    protected static Camera MainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        return cam.AddComponent<Camera>();
    }

    /// <summary>A tappable button: a box collider with this name and tag.</summary>
    protected static GameObject Button(string name, Vector3 position, string tag = "Button_Restart", Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 0.2f);
        return go;
    }

    /// <summary>Taps the active collider of that name, failing the test when there is none.</summary>
    protected static void Tap(string name)
    {
        if (!EngineHost.TapObject(name)) throw new InvalidOperationException("no active collider named " + name);
    }
}
