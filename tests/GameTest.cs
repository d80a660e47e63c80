using System;
using System.Collections.Generic;
using System.Reflection;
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
        NewProcess();
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        AdsStandIn.Clear();
        StoreStandIn.Clear();
        builders = new Dictionary<string, Action>();
    }

    /// <summary>
    /// The game as a new process finds it: no objects, and the game's static fields (GodController's
    /// state, the singletons) at their first values, as their static initializers set them. PlayerPrefs,
    /// the saved game, stay.
    /// </summary>
    public static void NewProcess()
    {
        EngineHost.Reset();
        foreach (KeyValuePair<FieldInfo, object> f in firstValues) f.Key.SetValue(null, Copy(f.Value, new Dictionary<object, object>()));
    }

    /// <summary>The game's static fields as the process first had them (the game's own types are in the global namespace).</summary>
    static readonly Dictionary<FieldInfo, object> firstValues = FirstValues();

    static Dictionary<FieldInfo, object> FirstValues()
    {
        Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
        foreach (Type t in typeof(GodController).Assembly.GetTypes())
        {
            if (!string.IsNullOrEmpty(t.Namespace) || t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) values[f] = Copy(f.GetValue(null), new Dictionary<object, object>());
        }
        return values;
    }

    /// <summary>A deep copy of plain data; engine objects and delegates are kept as they are.</summary>
    static object Copy(object v, Dictionary<object, object> done)
    {
        if (v == null || v is string || v.GetType().IsValueType || v is UnityEngine.Object || v is Delegate || v is Type) return v;
        object copy;
        if (done.TryGetValue(v, out copy)) return copy;
        Array a = v as Array;
        if (a != null)
        {
            Array c = (Array)a.Clone();
            done[v] = c;
            for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), done), i);
            return c;
        }
        copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
        done[v] = copy;
        for (Type t = v.GetType(); t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(copy, Copy(f.GetValue(v), done));
        return copy;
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
    public static Camera MainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        return cam.AddComponent<Camera>();
    }

    /// <summary>A tappable button: a box collider with this name and tag.</summary>
    public static GameObject Button(string name, Vector3 position, string tag = "Button_Restart", Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 0.2f);
        return go;
    }

    /// <summary>
    /// Premium bought as a player buys it, before the test's own launch: the test's own call makes the
    /// store pay, and the store screen's purchase path saves the premium marker. Then a new process.
    /// </summary>
    protected static void BuyPremium() { Buy("tcprem", store => store.HandleBuyPremium()); }

    /// <summary>The store's unlock-everything purchase, bought the same way.</summary>
    protected static void BuyUnlockEverything() { Buy("unlockeverything", store => store.HandleUnlimitedTokens()); }

    static void Buy(string productId, Action<StoreDirector> tap)
    {
        Launch();
        StoreDirector store;
        using (EngineHost.Building()) store = StoreScenes.Storefront();
        EngineHost.Step();
        StoreStandIn.WillPay(productId);
        tap(store);
        EngineHost.Step();
        NewProcess();
    }

    /// <summary>Taps the active collider of that name, failing the test when there is none.</summary>
    protected static void Tap(string name)
    {
        if (!EngineHost.TapObject(name)) throw new InvalidOperationException("no active collider named " + name);
    }
}
