using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game's singletons are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with a new persistent-data folder and no player state
/// (what a first start of the game on a new device sees).
/// </summary>
public abstract class World : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        Engine.Reset();
        Engine.SceneLoader = null;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        ReloadSaves();
        Forget(typeof(TaskMng), "instance");
        GameConfiguration.enableInputFilter = false;
        GameConfiguration.levelLoadedFrame = 0;
        GameConfiguration.unlockItems = -1;
        GameConfiguration.isInRewardPhase = false;
        Forget(typeof(GlobalGameState), "instance");
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.Save();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    /// <summary>A new start of the program: no state in memory, the save loaded from the PlayerPrefs file as the boot does.</summary>
    protected static void ReloadSaves()
    {
        Forget(typeof(PlayerPrefs), "values");
        Forget(typeof(DataDictionary), "instance");
        GameConfiguration.GetGameSaveInfo(true);
    }

    static void Forget(Type type, string field) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

    /// <summary>Runs frames until done holds (waiting for answers from the server), for a minute at most.</summary>
    protected static void StepUntil(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 60)
        {
            Engine.Step();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "not done after a minute");
    }
}

/// <summary>A world with the server stand-in running in this process on a free loopback port, the client pointed at it.</summary>
public abstract class ServerWorld : World
{
    protected readonly GameServer.Server server;

    protected ServerWorld()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new GameServer.Server(port).Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }
}

/// <summary>
/// A first start on a new device, booted to the main menu by a player who has finished the tutorial
/// night, with the server stand-in in-process; PlayToMainMap goes on to the main map.
/// </summary>
public abstract class FrontendWorld : ServerWorld
{
    protected readonly List<string> loaded = new List<string>();

    protected FrontendWorld()
    {
        FE_GUI.isChangeingPage = false;
        // A player who has finished the tutorial night, so the boot goes on to the main menu.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult] = "1";
        Host.Scenes.Register();
        var build = Engine.SceneLoader;
        Engine.SceneLoader = level => { loaded.Add(level); build(level); };
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => GameObject.Find("Play") != null);
    }

    protected static new void StepUntil(Func<bool> done)
    {
        World.StepUntil(done);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    protected static void Press(string name)
    {
        GameObject button = GameObject.Find(name);
        Assert.NotNull(button);
        UICamera.Click(button);
    }

    // Play, then the day's reward taken on the daily-reward panel, then the map.
    protected void PlayToMainMap()
    {
        Press("Play");
        StepUntil(() => GameObject.Find("GetRewardButton") != null);
        Press("GetRewardButton");
        StepUntil(() => GameObject.Find("NextStep") != null);
        Press("NextStep");
        StepUntil(() => FE_MainMap.instance != null && Time.frameCount > 2 && GameObject.Find("StoryIcon(Clone)") != null);
    }
}

/// <summary>
/// The nights as the start program builds them, driven by the frame loop and played with taps as
/// the device gives them; the helpers that load a night and play it.
/// </summary>
public abstract class NightWorld : ServerWorld
{
    protected NightWorld()
    {
        FE_GUI.isChangeingPage = false;
        Host.Scenes.Register();
    }

    internal static new void StepUntil(Func<bool> done, float seconds = 300f)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end) Engine.Step();
        Assert.True(done(), "not done in " + seconds + " s of game time");
        Assert.Equal(0, Engine.ExceptionCount);
    }

    internal static void Tap(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Engine.SetTouch(0, screen, TouchPhase.Began);
        Engine.Step();
        Engine.SetTouch(0, screen, TouchPhase.Ended);
        Engine.Step();
    }

    /// <summary>A finger drawn on the screen from one ground point to another, a frame at a time.</summary>
    internal static void Drag(Vector3 from, Vector3 to, int frames = 15)
    {
        Vector3 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
        Engine.SetTouch(0, a, TouchPhase.Began);
        for (int i = 1; i <= frames; i++)
        {
            Engine.Step();
            Engine.SetTouch(0, Vector3.Lerp(a, b, (float)i / frames), i < frames ? TouchPhase.Moved : TouchPhase.Ended);
        }
        Engine.Step();
    }

    /// <summary>Signs the player in with the server, as the boot does.</summary>
    protected static void SignIn()
    {
        Host.Scenes.EnsurePersistent();
        bool signedIn = false;
        Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.InitClient2(DataDictionary.Instance.ChannelID, result => signedIn = true);
        StepUntil(() => signedIn);
    }

    // A story night (the first unless told), loaded through FE_Loading as the main map loads it, until play starts
    // (or a talk stops the game before).
    protected static void LoadNight(int index = 0)
    {
        Host.Scenes.EnsurePersistent();
        Assert.True(SharedDataBase.Instance.levelData.SetLevelToLoad(index));
        Application.LoadLevel("FE_Loading");
        StepUntil(() => Application.loadedLevelName == GameConfiguration.loadLevelName
            && (GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME || GameObject.Find("Panel_TalkBox(Clone)/TalkBoxButton") != null));
    }

    // While Fang stands idle, taps a villager he can feed on that is on screen and that chosen(villager) accepts (any when not given).
    internal static void PlayUntil(Func<bool> done, Func<BaseEnemy, bool> chosen = null)
    {
        StepUntil(() =>
        {
            if (done()) return true;
            // A tap that lands on the HUD's item bar offers an item; the player declines it.
            foreach (Component offer in new Component[] { IG_HUDPage.Instance.useItemDlgScript, IG_HUDPage.Instance.buyItemInSceneScript })
                if (offer.GetComponent<UIPanel>().enabled) UICamera.Click(offer.transform.Find("CloseButton").gameObject);
            if (GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME && GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                BaseEnemy target = Villagers().FirstOrDefault(e => e.CanBeFed() && (chosen == null || chosen(e)) && !GlobalGameState.Instance.IsOutOfScreen(e.transform.position));
                if (target != null) Tap(target.transform.position);
            }
            return false;
        });
    }

    // The talk that a night of a new kind opens with (the game waits while it is up), tapped through.
    internal static void CloseTalk()
    {
        World.StepUntil(() => GameObject.Find("Panel_TalkBox(Clone)/TalkBoxButton") != null);
        World.StepUntil(() =>
        {
            GameObject button = GameObject.Find("Panel_TalkBox(Clone)/TalkBoxButton");
            if (button != null) UICamera.Click(button);
            return button == null;
        });
    }

    // PlayUntil keeping off the farmers and the fishman, whose blow kills: Fang, standing idle, dashes away from one who
    // comes near and feeds only on the others.
    internal static void PlayAvoiding(Func<bool> done)
    {
        Func<BaseEnemy, bool> striker = e => e is Farmer || e is Fishman;
        PlayUntil(() =>
        {
            if (done()) return true;
            Vector3 fang = GameService.FangTransform.position;
            BaseEnemy near = Villagers().FirstOrDefault(e => striker(e) && e.IsAlive() && Vector3.Distance(e.transform.position, fang) < 6f);
            if (near != null && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME && GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                Vector3 to = fang + (fang - near.transform.position).normalized * 8f;
                Drag(fang, new Vector3(Mathf.Clamp(to.x, 3f, 39f), 0f, Mathf.Clamp(to.z, 3f, 29f)), 10);
            }
            return false;
        }, e => !striker(e));
    }

    internal static BaseEnemy[] Villagers() => GameService.Spawner.ActiveEnemyList.SelectMany(l => l).Select(e => e.GetComponent<BaseEnemy>()).ToArray();
}
