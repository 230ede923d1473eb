using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a fresh data folder and engine, the boot scene's object as the
/// example creates it, and the scenes' objects built when the game loads a scene.
/// </summary>
public static class Game
{
    public static string Dir { get; private set; }
    /// <summary>Builders of the scenes the game loads by name; a test may replace or extend one.</summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

    /// <summary>Exceptions, errors and warnings logged since the last Reset.</summary>
    public static readonly List<string> Errors = new List<string>();

    static Game()
    {
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type != LogType.Log) Errors.Add(text + "\n" + stack);
        };
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (Scenes.TryGetValue(scene.name, out Action build)) build();
        };
    }

    public static StackBall_GameData Data { get { return Singleton<StackBall_DataManager>.Instance.data; } }

    /// <summary>A new app install: empty data folder (also the SDK's working folder), no objects, no singletons.</summary>
    public static void Reset()
    {
        Host.Reset();
        Dir = Path.Combine(Path.GetTempPath(), "stackball-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        Directory.SetCurrentDirectory(Dir);
        Application.persistentDataPath = Dir;
        Environment.SetEnvironmentVariable("WEB_HOSTS", null);
        foreach (Type t in typeof(Const).Assembly.GetTypes())
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                    b.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Clear();
        Errors.Clear();
        Scenes["StackBall_MainScence"] = () => MainScene.Build();
        Scenes["StackBall_GameScence"] = () => GameScene.Build();
    }

    /// <summary>The app closed and started again: engine and singletons fresh, the same data folder (Boot next).</summary>
    public static void Restart()
    {
        string dir = Dir;
        Reset();
        Directory.SetCurrentDirectory(dir);
        Directory.Delete(Dir);
        Dir = Application.persistentDataPath = dir;
    }

    /// <summary>Starts the game as the phone does and runs frames for the given time (0.5 s: the main scene has loaded).</summary>
    public static void Boot(float seconds = 0.5f)
    {
        GameObject boot = new GameObject("StackBall_GameLoder");
        boot.SetActive(false);
        boot.AddComponent<StackBall_GameLoder>();
        boot.AddComponent<AudioManager>();
        boot.AddComponent<GameDataCol>();
        boot.SetActive(true);
        Host.Run(seconds);
    }

    /// <summary>Boots with the game-switch server's stand-in giving this game the switch `answer` (null: no server,
    /// no setting), and runs frames until the boot's request is done, then half a second more.</summary>
    public static void BootAsking(string answer)
    {
        using (GameSwitchServer server = answer == null ? null : new GameSwitchServer(welvabex.GaltaBex.getPrjectId() + "=" + answer))
        {
            if (server != null) Environment.SetEnvironmentVariable("WEB_HOSTS", "gameswitch.example=" + server.Address);
            Boot(0f);
            RunUntil(() => Host.WebRequests == 0);
            Host.Run(0.5f);
        }
    }

    /// <summary>Runs frames of 1/30 s paced to real time, as on a phone, until done (at most 10 s): for what
    /// another thread brings, a web answer or an SDK callback.</summary>
    public static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) { Host.Frame(); Thread.Sleep(33); }
    }

    /// <summary>Reset, boot, and the main panel after its first frames.</summary>
    public static StackBall_MainPanel Start()
    {
        Reset();
        Boot();
        Host.Run(0.2f);
        Assert.Empty(Errors);
        return StackBall_MainPanel.Instance;
    }

    public static void Run(float seconds) { Host.Run(seconds); }

    /// <summary>The texts of the tips now shown from pool "Tips".</summary>
    public static List<string> Tips()
    {
        List<string> tips = new List<string>();
        foreach (Transform t in PoolManager.Pools["Tips"].transform)
            if (t.gameObject.activeSelf) tips.Add(t.GetComponent<Text>().text);
        return tips;
    }

    /// <summary>The saved game as written to game_Data.json.</summary>
    public static StackBall_GameData Saved()
    {
        return LitJson.JsonMapper.ToObject<StackBall_GameData>(File.ReadAllText(Path.Combine(Dir, "game_Data.json")));
    }
}

/// <summary>Builds scene objects the way the engine loads them: inactive, fields set, then activated.</summary>
public static class Scene
{
    static readonly Type[] Filled = { typeof(Button), typeof(Text), typeof(Image), typeof(Slider), typeof(GameObject), typeof(Transform) };

    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        if (active) go.SetActive(true);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>An inactive object carrying T, whose empty public UI fields get a child each, named after the field.</summary>
    public static T Make<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Obj(name, parent, false);
        T c = go.AddComponent<T>();
        Fill(c);
        return c;
    }

    public static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (Array.IndexOf(Filled, f.FieldType) < 0 || (f.GetValue(c) as UnityEngine.Object) != null) continue;
            GameObject child = Obj(f.Name, c.transform);
            object value = f.FieldType == typeof(GameObject) ? child : f.FieldType == typeof(Transform) ? (object)child.transform : child.AddComponent(f.FieldType);
            f.SetValue(c, value);
        }
    }

    /// <summary>n children under parent (named name0..), each with T.</summary>
    public static T[] Many<T>(string name, Transform parent, int n) where T : Component
    {
        T[] all = new T[n];
        for (int i = 0; i < n; i++) all[i] = Add<T>(name + i, parent);
        return all;
    }

    public static void Children(Transform parent, int n)
    {
        for (int i = parent.childCount; i < n; i++) Obj("child" + i, parent);
    }

    public static SpawnPool Pool(string poolName, params GameObject[] prefabs)
    {
        GameObject go = Obj(poolName, null, false);
        SpawnPool pool = go.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        foreach (GameObject p in prefabs) pool.prefabs.Add(p.transform);
        go.SetActive(true);
        return pool;
    }

    /// <summary>A prefab asset (not in the scene) to shape before the game instantiates it.</summary>
    public static GameObject Prefab(string path) { return Resources.Load<GameObject>(path); }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }
}
