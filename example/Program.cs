// The host's part of the game, as the engine would play it on a phone: sets the data folder, creates the
// boot scene's object (StackBall_GameLoder with AudioManager and GameDataCol) and runs frames, paced to
// real time as on the phone. Usage: dotnet run --project example [data folder] [seconds]; ends with the
// back key. With GAMESWITCH set ("<game id>=<switch>", e.g. 10001=1) it also serves the game-switch
// server's stand-in on this machine and points the boot's request at it (WEB_HOSTS).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("example", "data"));
        float seconds = args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 5f;
        Directory.CreateDirectory(data);
        // On the phone the app's data folder is also where the SDK keeps its files.
        Directory.SetCurrentDirectory(data);
        Application.persistentDataPath = data;

        string switches = Environment.GetEnvironmentVariable("GAMESWITCH");
        using GameSwitchServer server = switches == null ? null : new GameSwitchServer(switches);
        if (server != null) Environment.SetEnvironmentVariable("WEB_HOSTS", "gameswitch.example=" + server.Address);

        // The boot scene: its one object, created inactive, then activated as the engine loads it.
        GameObject boot = new GameObject("StackBall_GameLoder");
        boot.SetActive(false);
        boot.AddComponent<StackBall_GameLoder>();
        boot.AddComponent<AudioManager>();
        boot.AddComponent<GameDataCol>();
        boot.SetActive(true);

        Play(seconds);
        Console.WriteLine("Coins after " + Time.time.ToString("F1") + " s: " + Singleton<StackBall_DataManager>.Instance.data.coinsCount);

        // The player leaves with the phone's back key: the game saves and asks the exit dialog.
        Host.PressKey(KeyCode.Escape);
        Play(1f);
        Console.WriteLine((Host.QuitRequested ? "Quit; saved in " : "Still running; saved in ") + data);
    }

    /// <summary>Frames of 1/30 s, each run when its time has come, until the time has passed or the game quits.</summary>
    static void Play(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame <= seconds * 30 && !Host.QuitRequested; frame++)
        {
            Host.Frame(1f / 30f);
            int wait = (int)(frame * 1000 / 30 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
    }
}
