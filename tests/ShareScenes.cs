using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using UnityEngine;

/// <summary>
/// The Share, Credits and Feedback scenes and the campaign overworld with its debug panel, as Unity
/// would load them (their NGUI buttons call the scripts' Handle... methods); and a server on this
/// machine that plays the part of the game's servers.
/// </summary>
public static class ShareScenes
{
    /// <summary>The Share scene: ShareDirector, its description and countdown labels, and the hourglass and gold badges.</summary>
    public static ShareDirector Share()
    {
        ShareDirector d = new GameObject("ShareDirector").AddComponent<ShareDirector>();
        d.descriptionLabel = StoreScenes.Label("Description", new Vector3(0f, 3f, -1f), null);
        d.freeLabel = StoreScenes.Label("FreeText", new Vector3(0f, 1f, -1f), null);
        d.hourglassobject = new GameObject("HourglassBadge");
        d.hourglassLabel = StoreScenes.Label("HourglassCount", new Vector3(-1f, -1f, -1f), d.hourglassobject.transform);
        d.goldobject = new GameObject("GoldBadge");
        d.goldLabel = StoreScenes.Label("GoldAmount", new Vector3(1f, -1f, -1f), d.goldobject.transform);
        return d;
    }

    /// <summary>The Credits scene: CreditsDirector, whose buttons are all NGUI buttons.</summary>
    public static CreditsDirector Credits() { return new GameObject("CreditsDirector").AddComponent<CreditsDirector>(); }

    /// <summary>The Feedback scene: FeedbackDirector, its input box and label, and the popup that closes back to it.</summary>
    public static FeedbackDirector Feedback()
    {
        FeedbackDirector d = new GameObject("FeedbackDirector").AddComponent<FeedbackDirector>();
        d.inputbox = new GameObject("FeedbackInput").AddComponent<UIInput>();
        d.descriptionLabel = StoreScenes.Label("FeedbackDescription", new Vector3(0f, 3f, -1f), null);
        d.popup = new GameObject("Popup").AddComponent<StorefrontPopup>();
        d.popup.popupText = StoreScenes.Label("PopupText", new Vector3(0f, 0f, -3f), d.popup.transform);
        d.popup.parentobject = d.gameObject;
        return d;
    }

    /// <summary>
    /// The campaign overworld for the campaign OverWorldDataLoader holds (one campaign step): the
    /// OverWorldDirector with its debug button and the hidden debug panel (DebugDirector), a
    /// day/night background, and blanks for the rest of its labels and panels.
    /// </summary>
    public static OverWorldDirector Overworld()
    {
        GameTest.MainCamera();
        OverWorldDirector d = new GameObject("OverWorldDirector").AddComponent<OverWorldDirector>();
        d.debugButton = GameTest.Button("DebugButton", new Vector3(2f, 4f, -1f));
        d.debugMenu = new GameObject("DebugMenu");
        DebugDirector console = d.debugMenu.AddComponent<DebugDirector>();
        console.inputbox = new GameObject("DebugInput").AddComponent<UIInput>();
        console.passwordbox = new GameObject("DebugPassword").AddComponent<UIInput>();
        console.descriptionLabel = StoreScenes.Label("DebugDescription", new Vector3(0f, 2f, -2f), d.debugMenu.transform);
        d.debugMenu.SetActive(false);
        d.daytime = new GameObject("Daytime").AddComponent<WorldDaytime>();
        d.daytime.bg = d.daytime.gameObject.AddComponent<SpriteRenderer>();
        d.daytime.backgrounds = new[] { new Sprite { name = "day" }, new Sprite { name = "night" } };
        d.daytime.lightAnims = new Animator[0];
        d.tutorialSteps = new TutorialStepsCampaign[0];
        d.villageMenu = new GameObject("Village").AddComponent<Villages>();
        d.villageMenu.owd = d;
        EngineHost.Wire(d);
        // No pause menu is open until Settings makes one.
        d.pauseInstance.gameObject.SetActive(false);
        d.pauseInstance = null;
        return d;
    }

    /// <summary>Runs frames, letting real time pass for the server's answer, until done holds (at most five seconds).</summary>
    public static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            EngineHost.Step();
            Thread.Sleep(2);
        }
        EngineHost.Step();
    }
}

/// <summary>
/// The game's server, played on this machine at the stand-in's GAME_SERVER_URL: answers every POST
/// with one status and body, and keeps the path and form of each request.
/// </summary>
public sealed class TestServer : IDisposable
{
    readonly HttpListener listener;
    readonly int status;
    readonly string reply;
    public readonly List<KeyValuePair<string, Dictionary<string, string>>> Requests = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public TestServer(int status, string reply)
    {
        this.status = status;
        this.reply = reply;
        // Another test run on this machine may hold the port for a moment.
        for (int tries = 0; listener == null; tries++)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(WWW.ServerBase.TrimEnd('/') + "/");
            try { listener.Start(); }
            catch (HttpListenerException) { listener = null; if (tries == 50) throw; Thread.Sleep(100); }
        }
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                string body = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
                Dictionary<string, string> form = new Dictionary<string, string>();
                foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=');
                    form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
                }
                lock (Requests) Requests.Add(new KeyValuePair<string, Dictionary<string, string>>(c.Request.Url.AbsolutePath, form));
                byte[] answer = System.Text.Encoding.UTF8.GetBytes(reply);
                c.Response.StatusCode = status;
                c.Response.OutputStream.Write(answer, 0, answer.Length);
                c.Response.Close();
            }
        }
        catch (Exception) { }
    }

    /// <summary>The form of the last request.</summary>
    public Dictionary<string, string> Last { get { lock (Requests) return Requests[Requests.Count - 1].Value; } }

    public void Dispose() { listener.Close(); }
}
