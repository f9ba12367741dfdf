// The game's start: plays Unity's part. Starts the leaderboard stand-in (unless the WWW setting
// already names a server), loads the Splash scene and runs the commands read from standard input.
using System;
using System.Globalization;
using System.Linq;
using Leaderboard;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(WWW.BaseSetting)))
        {
            var server = new LeaderboardServer();
            Environment.SetEnvironmentVariable(WWW.BaseSetting, server.BaseUrl);
            Console.WriteLine("leaderboard at " + server.BaseUrl);
        }
        Driver.Scenes = Scenes.Table;
        Driver.Load("Splash");
        string line;
        while ((line = Console.ReadLine()) != null)
            Run(line.Trim());
        // The game's particle threads are foreground threads: the process ends here, as the phone would end the app.
        Environment.Exit(0);
    }

    static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "tap":
                Tap(Number(1), Number(2));
                break;
            case "drag":
                Drag(Number(1), Number(2), Number(3));
                break;
            case "back":
                Driver.Frame(escape: true);
                break;
            case "wait":
                Wait(Number(1));
                break;
            case "type":
                Driver.Type(line.Substring(4).Trim());
                break;
            case "show":
                Console.WriteLine("-- screen --");
                foreach (var draw in Driver.Draws)
                    Console.WriteLine("  " + draw);
                break;
            default:
                Console.WriteLine("commands: tap X Y | drag X Y DY | back | wait S | type TEXT | show");
                break;
        }
    }

    /// <summary>X and Y are screen pixels from the top-left, as the GUI rects.</summary>
    public static void Tap(float x, float y)
    {
        Driver.Frame(Touch(x, y, TouchPhase.Began));
        Driver.Frame(Touch(x, y, TouchPhase.Ended));
    }

    public static void Drag(float x, float y, float dy)
    {
        Driver.Frame(Touch(x, y, TouchPhase.Began));
        var moved = Touch(x, y + dy, TouchPhase.Moved);
        moved.deltaPosition = new Vector2(0, -dy);
        Driver.Frame(moved);
        Driver.Frame(Touch(x, y + dy, TouchPhase.Ended));
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / UnityEngine.Time.FrameTime); i++)
            Driver.Frame();
    }

    static Touch Touch(float x, float y, TouchPhase phase) =>
        new Touch { position = new Vector2(x, Screen.height - y), phase = phase, deltaTime = UnityEngine.Time.FrameTime };
}
