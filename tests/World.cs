// Shared by the tests: one game server stand-in on a free loopback port with the client pointed at
// it, saved preferences in a temporary file, and a fresh world for each test. The engine is one
// world per process, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public static readonly GameApi Server;
    // The server's goal, not the game's default one.
    public const long GoalEnergy = 2500000;

    static World()
    {
        // The test thread blocks one pool thread; enough others keep the HTTP replies prompt.
        ThreadPool.SetMinThreads(16, 16);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + port);
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(prefs);
        Server = new GameApi("http://127.0.0.1:" + port + "/", GoalEnergy, true, "http://localhost/download", "2.0.1");
        Server.Start();
    }

    // A new world: no objects, no saved preferences, no game singletons, a new device and player,
    // and a fixed random seed.
    public static void Fresh()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        foreach (Type type in typeof(AppData).Assembly.GetTypes())
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType == type && !f.IsInitOnly && !f.IsLiteral)
                {
                    f.SetValue(null, null);
                }
            }
        }
        string id = Guid.NewGuid().ToString("N");
        Environment.SetEnvironmentVariable("DEVICE_ID", "device-" + id);
        Environment.SetEnvironmentVariable("PLAYER_ID", "player-" + id);
        Environment.SetEnvironmentVariable("PLAYER_NAME", "P" + id.Substring(0, 8));
        Social.Active = new UnityEngine.SocialPlatforms.LocalPlatform();
        UnityEngine.Random.InitState(7);
    }

    // Registers the start's scenes and loads the given one.
    public static void Start(string scene = Scenes.Loading, bool tapTap = false)
    {
        Scenes.Register(tapTap);
        if (scene == Scenes.Loading)
        {
            Host.LoadFirstScene();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            Host.Frame();
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame();
        }
    }

    // Runs frames, giving HTTP replies time to arrive, until the condition holds.
    public static bool Until(Func<bool> condition, int maxFrames = 6000)
    {
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Host.Frame();
            if (i % 4 == 0)
            {
                Thread.Sleep(2);
            }
        }
        return condition();
    }

    public static System.Collections.Generic.IEnumerable<Transform> Children(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
    }

    public static GameObject Find(string path)
    {
        return Commands.Find(path);
    }
}
