// The host's part of the game, as the engine would play it on a phone: sets the data folder, creates the
// boot scene's object (StackBall_GameLoder with AudioManager and GameDataCol) and runs frames.
// Usage: dotnet run --project example [data folder] [seconds]; ends with the back key.
using System;
using System.IO;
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

        // The boot scene: its one object, created inactive, then activated as the engine loads it.
        GameObject boot = new GameObject("StackBall_GameLoder");
        boot.SetActive(false);
        boot.AddComponent<StackBall_GameLoder>();
        boot.AddComponent<AudioManager>();
        boot.AddComponent<GameDataCol>();
        boot.SetActive(true);

        Host.Run(seconds);
        Console.WriteLine("Coins after " + Time.time.ToString("F1") + " s: " + Singleton<StackBall_DataManager>.Instance.data.coinsCount);

        // The player leaves with the phone's back key: the game saves and asks the exit dialog.
        Host.PressKey(KeyCode.Escape);
        Host.Run(1f);
        Console.WriteLine((Host.QuitRequested ? "Quit; saved in " : "Still running; saved in ") + data);
    }
}
