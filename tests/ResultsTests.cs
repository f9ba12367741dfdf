/*
 * Drives the game's results screen, submit popup and score screen through the Play harness and the
 * Driver fake, then checks what is drawn, printed and stored in PlayerPrefs. Play.Submit seeds the
 * leaderboard server, play moves between scenes, and Driver.Draws lists what the frame drew. Two
 * tests call private members by reflection to check how the message and the board text are parsed,
 * so renaming those fields or methods breaks them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ResultsTests
{
    [Fact]
    public void Results_show_the_leader_and_flag_after_the_full_frame_ad_and_keep_the_best()
    {
        using var play = new Play();
        Play.Submit("Zed_Top", "New_Zealand", 500);
        play.ToGameOver(10);
        int score = GameModel._mScore;
        // Reaching game over prints the full-frame ad, and the last banner line must be "shown",
        // so the top banner ends visible.
        Assert.Contains("ad: full-frame ad shown", play.Printed);
        Assert.Equal("ad: top banner shown", play.Printed.Last(l => l.Contains("top banner")));
        play.Wait(0.5f);
        // Nothing is drawn while the full-frame ad is up, even half a second later.
        Assert.Empty(Driver.Draws);
        play.Tap(393, 317);
        Assert.Equal("GameOver", Driver.LoadedLevel);

        // Back closes the ad, and only then is the results screen drawn.
        play.Back();
        Assert.Contains("ad: full-frame ad closed", play.Printed);
        play.Wait(0.3f);
        // The underscores in the seeded name and country come back as spaces, and the run score is
        // padded to five digits, so 42 reads "00042".
        foreach (var label in new[] { "Name : Zed Top", "Country : New Zealand", "Score : 500", "New : " + score.ToString("00000") + " ", "Best : " + score.ToString("00000") + " " })
            Assert.True(play.ShowsText(label), label + " missing:\n" + play.ScreenText());
        Assert.True(play.Shows("http://leaderboard.example/flags/New_Zealand.png".Replace("leaderboard.example", play.Server.BaseUrl.Substring(7))));
        // Disposing the server after the flag is shown and waiting a second checks that no later
        // request logs a WWW Error.
        play.Server.Dispose();
        play.Wait(1);
        Assert.DoesNotContain(play.Printed, l => l.StartsWith("WWW Error"));

        // After a restart the score screen still shows this run's score, without padding, as the
        // kept best.
        play.Restart();
        play.ToMenu();
        play.TapTexture("Menu/2");
        Assert.True(play.ShowsText("Score : " + score));
    }

    [Fact]
    public void Submit_sends_the_typed_name_and_picked_country_and_ok_shows_the_new_leader()
    {
        using var play = new Play();
        play.ToGameOver(5);
        play.Back();
        play.Wait(0.2f);
        play.TapTexture("GameOver/1");
        play.Wait(0.2f);
        // With nothing saved yet, the popup opens with the name "Not Found" and the country
        // "Other".
        Assert.True(play.ShowsText("Not Found") && play.ShowsText("Other"));

        // Submitting with no typed name shows no alert and prints no "mName" line.
        play.TapTexture("SubmitPopup/submit");
        play.Wait(0.2f);
        Assert.False(play.Shows("SubmitPopUp/Alert"));
        Assert.DoesNotContain(play.Printed, l => l.StartsWith("mName"));

        play.Tap(45, 446);
        // One upward drag scrolls the country list far enough that Argentina is the first button
        // drawn.
        play.Drag(240, 600, -300);
        Assert.Equal("Argentina", Driver.Draws.First(d => d.kind == "button").text);
        play.Drag(240, 600, -300);
        var brazil = Driver.Draws.Single(d => d.text == "Brazil").rect;
        play.Tap(brazil.center.x, brazil.center.y);
        play.Wait(0.2f);
        Assert.True(play.ShowsText("Brazil"));
        // The picked country is saved under the PlayerPrefs key "Country".
        Assert.Equal("Brazil", PlayerPrefs.GetString("Country"));

        play.Tap(45, 314);
        Driver.Type("Amy Lee");
        play.TapTexture("SubmitPopup/submit");
        play.Wait(0.2f);
        Assert.True(play.Shows("SubmitPopUp/Alert"));
        Assert.True(play.ShowsText("Hello \n\nAmy Lee! you made your country\n\n( Brazil ) proud since \n\nyou have highest score\n\nin the World."), play.ScreenText());

        play.TapTexture("SubmitPopup/ok");
        // Tapping ok reloads GameOver a second time, but the full-frame ad is shown only once.
        Assert.Equal(2, play.Printed.Count(l => l == "scene GameOver"));
        Assert.Single(play.Printed, l => l == "ad: full-frame ad shown");
        play.Wait(0.3f);
        Assert.True(play.ShowsText("Name : Amy Lee") && play.ShowsText("Country : Brazil"));

        play.Restart();
        play.ToGameOver(5);
        play.Back();
        play.Wait(0.2f);
        play.TapTexture("GameOver/1");
        play.Wait(0.2f);
        // After a restart the popup fills in the name and country saved from the last submit.
        Assert.True(play.ShowsText("Amy Lee") && play.ShowsText("Brazil"));
    }

    [Fact]
    public void Submit_message_for_each_rank_and_country()
    {
        var submit = new SubmitScore();
        string Message(string answer)
        {
            // The player name is set before each call because ShowingMsg reads it to build the
            // greeting.
            typeof(SubmitScore).GetField("mPlayerName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(submit, "amy");
            typeof(SubmitScore).GetMethod("ShowingMsg", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(submit, new object[] { answer });
            return (string)typeof(SubmitScore).GetField("_AlertMessege", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(submit);
        }
        // Each server answer is name#country#score#rank ending in "<br/>". Here the leader is the
        // player with rank 1, so the greeting says they have the highest score.
        Assert.Equal("Hello! \n\nAmy! you have highest\n\nscore in the World.", Message("amy#Other#40#1<br/>"));
        // Rank 0 with country Other names the leader, capitalised as "Zed", with the score and no
        // country.
        Assert.Equal("Zed has highest score 500.\n\nNow its your turn :)", Message("zed#Other#500#0<br/>"));
        // A real country is added with its underscore turned into a space: New_Zealand becomes
        // "New Zealand".
        Assert.Equal("Hello! \n\nAmy ,\n\nZed from New Zealand\n\nhas highest score 500.\n\nNow its your turn :)", Message("zed#New_Zealand#500#0<br/>"));
        // Rank 4 gives the top-10 message.
        Assert.Equal("Hello! \n\nAmy! You are among\n\nthe top 10 scorers in the \n\nworld :)", Message("zed#India#500#4<br/>"));
        // A null answer gives the connection error text.
        Assert.Equal("Unable to establish \n\nconnection. Please try again!", Message(null));
    }

    [Fact]
    public void Server_text_is_parsed_into_leaders_with_spaces_for_underscores()
    {
        const string board = "zed_top#New_Zealand#500<br/>amy#India#30<br/>";
        var gameOver = new GameOver();
        gameOver.GetAllNameScoreAndCountry(board);
        object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        // GameOver keeps only the first entry as the global leader, with underscores turned into
        // spaces.
        Assert.Equal(("zed top", "New Zealand", "500"), (Field(gameOver, "_GlobalName"), Field(gameOver, "_GlobalCountry"), Field(gameOver, "_GlobalScore")));

        var scoreScene = new ScoreScene();
        scoreScene.GetAllNameScoreAndCountry(board);
        // The arrays are longer than the board, so the third slot stays null after the two
        // entries.
        Assert.Equal(new[] { "zed top", "amy", null }, ((string[])Field(scoreScene, "mName")).Take(3));
        Assert.Equal(new[] { "New Zealand", "India", null }, ((string[])Field(scoreScene, "mCountry")).Take(3));
        Assert.Equal(new[] { "500", "30", null }, ((string[])Field(scoreScene, "mScore")).Take(3));
    }

    [Fact]
    public async Task A_leader_name_with_a_hash_leaves_the_results_and_the_score_screen_working()
    {
        using var play = new Play();
        // "%23" is the percent-encoded '#'. The name carries a hash that clashes with the '#'
        // field separator.
        Play.Submit("Ann%23Lee", "India", 500);
        // Running on a worker with a 60-second WaitAsync turns a hang into a failed test instead
        // of a stalled run.
        await Task.Run(() =>
        {
            play.ToGameOver(0);
            play.Back();
            play.Wait(0.3f);
            Assert.True(play.ShowsText("Name : Ann"), play.ScreenText());
            play.Restart();
            play.ToMenu();
            play.TapTexture("Menu/2");
            play.Wait(0.3f);
            Assert.True(play.ShowsText("     Name : Ann"), play.ScreenText());
        }).WaitAsync(TimeSpan.FromSeconds(60));
    }

    [Fact]
    public void Replay_starts_a_new_run_and_back_goes_to_the_menu()
    {
        using var play = new Play();
        play.ToGameOver(0);
        play.Back();
        play.Wait(0.2f);
        play.TapTexture("GameOver/2");
        Driver.Frame();
        Assert.Equal("GamePlay", Driver.LoadedLevel);
        // Replay resets the state to playing, with the score and the life counter both back to
        // zero.
        Assert.Equal((GameModel.GameState.GameStatePlaying, 0, 0), (GameModel._GameState, GameModel._mScore, GameModel._k_LIFE_COUNTER));

        // Steers through the cutters until the level becomes GameOver, giving up after 120.
        play.Steer("GamePlay/Cutters/", () => Driver.LoadedLevel == "GameOver", 120);
        Driver.Frame();
        play.Back();
        // The first Back closes the ad and the second leaves the results for the menu.
        play.Back();
        Driver.Frame();
        Assert.Equal("Menu", Driver.LoadedLevel);
        Assert.True(play.Shows("Menu/1"));
    }

    [Fact]
    public void Rate_us_from_the_results_sends_a_suggestion_mail_and_back_closes_it()
    {
        using var play = new Play();
        play.ToGameOver(0);
        play.Back();
        play.Wait(0.2f);
        play.TapTexture("GameOver/3");
        Assert.True(play.Shows("rateus/bg"));
        play.TapTexture("rateus/2");
        // The mail subject encodes each space in the project name as %20.
        Assert.Contains(play.Printed, l => l.StartsWith("OpenURL mailto:") && l.Contains("subject=Feedback%20for%20" + GameModel.PROJECT_NAME.Replace(" ", "%20")));
        Driver.Frame();
        Assert.True(play.Shows("GameOver/bg"));
        play.TapTexture("GameOver/3");
        // Back closes a reopened rate popup and leaves the results screen showing.
        play.Back();
        Driver.Frame();
        Assert.True(play.Shows("GameOver/bg"));
    }

    [Fact]
    public void Score_screen_shows_leader_own_name_and_best_and_the_top_ten_list()
    {
        using var play = new Play();
        Play.Submit("zed", "India", 500);
        Play.Submit("amy", "Brazil", 40);
        Play.Submit("bob", "Other", 30);
        play.ToMenu();
        play.TapTexture("Menu/2");
        play.Wait(0.3f);
        Assert.True(play.ShowsText("     Name : Zed") && play.ShowsText("Country : India") && play.ShowsText("   Score : 500"), play.ScreenText());
        // The player's own entry shows "Not Found" and 0 until a name is set.
        Assert.True(play.ShowsText("  Name : Not Found") && play.ShowsText("Score : 0"));
        string flag = "http://" + play.Server.BaseUrl.Substring(7) + "/flags/";
        Assert.True(play.Shows(flag + "India.png"));

        play.TapTexture("ScoreScreen/edit");
        Driver.Type("dan");
        Driver.Frame();
        // The typed name is shown capitalised: "dan" becomes "Dan".
        Assert.True(play.ShowsText("  Name : Dan"));

        play.TapTexture("ScoreScreen/more");
        play.Wait(0.3f);
        // The top-ten list draws the leaders in the same order as the scores 500, 40 and 30.
        Assert.Equal(new[] { "Zed", "Amy", "Bob" }, Driver.Draws.Where(d => d.text is "Zed" or "Amy" or "Bob").Select(d => d.text));
        Assert.True(play.Shows(flag + "Brazil.png") && play.Shows(flag + "Other.png"));
        float top = play.Find(flag + "Other.png").Value.y;
        play.Drag(240, 600, -100);
        // The list scrolls one to one with the drag, so a drag of -100 moves the flag's y by
        // exactly 100.
        Assert.Equal(top - 100, play.Find(flag + "Other.png").Value.y);

        // The first Back closes the list and the second returns to the menu with the top banner
        // shown.
        play.Back();
        Driver.Frame();
        Assert.True(play.Shows("ScoreScreen/bg"));
        play.Back();
        Driver.Frame();
        Assert.True(play.Shows("Menu/1"));
        Assert.Equal("ad: top banner shown", play.Printed.Last(l => l.Contains("top banner")));
    }
}
