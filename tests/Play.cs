using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Leaderboard;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does: a fresh prefs file, its own leaderboard server, the scene
/// table, the Splash scene. A test then taps, waits and reads the screen as a user would.
/// </summary>
public class Play : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    public readonly LeaderboardServer Server = new LeaderboardServer();

    public Play(int seed = 1)
    {
        Environment.SetEnvironmentVariable(PlayerPrefs.FileSetting, prefs);
        Environment.SetEnvironmentVariable(WWW.BaseSetting, Server.BaseUrl);
        Driver.Scenes = Scenes.Table;
        Restart(seed);
    }

    /// <summary>A new start of the game on the same phone: the prefs file stays.</summary>
    public void Restart(int seed = 1)
    {
        Driver.Reset(seed);
        Driver.Load("Splash");
    }

    public void Tap(float x, float y) => Program.Tap(x, y);
    public void Drag(float x, float y, float dy) => Program.Drag(x, y, dy);
    public void Wait(float seconds) => Program.Wait(seconds);
    public void Back() => Driver.Frame(escape: true);

    /// <summary>Waits frame by frame, up to a limit of game time, until the condition holds.</summary>
    public bool WaitUntil(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            if (condition())
                return true;
            Driver.Frame();
        }
        return condition();
    }

    /// <summary>Taps the middle of the texture with this name; fails when it is not drawn.</summary>
    public void TapTexture(string name)
    {
        var rect = Find(name) ?? throw new Xunit.Sdk.XunitException(name + " is not on screen:\n" + ScreenText());
        Tap(rect.center.x, rect.center.y);
    }

    public Rect? Find(string name) => Driver.Draws.LastOrDefault(d => d.text == name)?.rect;
    public bool Shows(string name) => Find(name) != null;
    public string ScreenText() => string.Join("\n", Driver.Draws);
    public bool ShowsText(string text) => Driver.Draws.Any(d => d.text == text);
    public IReadOnlyList<string> Printed => Driver.Printed;

    /// <summary>From the splash to the menu, answering the sound question.</summary>
    public void ToMenu(bool sound = false, bool keepRateUs = false)
    {
        Wait(4);
        TapTexture(sound ? "Menu/Popup/yes" : "Menu/Popup/no");
        if (Shows("rateus/bg") && !keepRateUs)
        {
            Back();
            Driver.Frame();
        }
    }

    /// <summary>From the menu into a run.</summary>
    public void ToGamePlay(bool sound = false)
    {
        ToMenu(sound);
        TapTexture("Menu/1");
        Driver.Frame();
    }

    /// <summary>Plays a run that catches gifts up to the score, then meets cutters until the GameOver scene has started.</summary>
    public void ToGameOver(int score)
    {
        ToGamePlay();
        Steer("GamePlay/Gifts/", () => GameModel._mScore >= score, 120);
        Steer("GamePlay/Cutters/", () => Driver.LoadedLevel == "GameOver", 120);
        Driver.Frame();
    }

    /// <summary>The phone started one share intent: ACTION_SEND, text/plain, the subject, and a text naming the game's label and package.</summary>
    public static void AssertOneShareIntent()
    {
        var intent = Assert.Single(AndroidPhone.StartedIntents);
        Assert.Contains("act=android.intent.action.SEND typ=text/plain", intent);
        Assert.Contains("android.intent.extra.SUBJECT=Game for You", intent);
        Assert.Contains("android.intent.extra.TEXT=Hi! sharing you awesome game " + AndroidPhone.Label + ". https://play.google.com/store/apps/details?id=" + AndroidPhone.PackageName, intent);
    }

    /// <summary>An earlier player's submit to the leaderboard.</summary>
    public static void Submit(string name, string country, int score) =>
        new WWW("http://leaderboard.example/score/TopTenScore.aspx?Name=" + name + "&Country=" + country + "&Score=" + score);

    /// <summary>The girl's lane, 0 to 3 from the left, as Girl.SetPosition maps its two flags.</summary>
    public static int GirlLane => Girl._mIsToggle ? (Girl._mIsFlip ? 2 : 1) : (Girl._mIsFlip ? 0 : 3);

    static int Lane(Rect r) => (int)(r.center.x / (UnityEngine.Screen.width / 4));

    /// <summary>
    /// Plays frame by frame, up to the given game time, until done: taps the girl toward the lowest
    /// falling object whose texture name starts with wanted and, unless cutters are wanted, away from
    /// a cutter about to reach her.
    /// </summary>
    public bool Steer(string wanted, Func<bool> done, float seconds)
    {
        bool dodge = !"GamePlay/Cutters/".StartsWith(wanted);
        for (float end = UnityEngine.Time.time + seconds; UnityEngine.Time.time < end && !done();)
        {
            var draws = Driver.Draws.ToList();
            bool Danger(int lane) => dodge && draws.Any(d => d.text.StartsWith("GamePlay/Cutters/") && Lane(d.rect) == lane && d.rect.yMax > 380 && d.rect.yMax < 660);
            int at = GirlLane;
            var goal = draws.Where(d => d.text.StartsWith(wanted) && d.rect.yMax < 640).OrderByDescending(d => d.rect.y).FirstOrDefault();
            int target = goal == null ? at : Lane(goal.rect);
            if (Danger(target))
                target = Enumerable.Range(0, 4).OrderBy(l => Math.Abs(l - at)).First(l => !Danger(l));
            if (target != at)
                Tap(target < at ? 10 : 470, 400);
            else
                Driver.Frame();
        }
        return done();
    }

    public void Dispose()
    {
        Server.Dispose();
        File.Delete(prefs);
    }
}
