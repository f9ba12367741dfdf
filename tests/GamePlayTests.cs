/*
 * Plays whole runs through the Play helper, steering the girl toward gifts, cutters or power-ups
 * with Steer, and reads the result from GameModel's static fields, the printed log and the draw
 * list. A seed passed to Play fixes the random pattern of falling objects, so the same runs
 * repeat. Each test disposes its Play, which stops the leaderboard server and deletes the prefs
 * file.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePlayTests
{
    /// <summary>
    /// Steer turns its cutter-dodging off only when this prefix is the wanted one, so passing it
    /// makes the girl run into cutters on purpose.
    /// </summary>
    const string Cutters = "GamePlay/Cutters/";

    [Fact]
    public void Play_opens_the_run_with_score_bar_lives_and_girl()
    {
        using var play = new Play();
        play.ToGamePlay();
        Assert.Equal("GamePlay", Driver.LoadedLevel);
        Assert.True(play.Shows("GamePlay/TopBar") && play.Shows("GamePlay/Girl/White/1"));
        // A fresh run draws one life icon for each of the three lives.
        Assert.Equal(3, Driver.Draws.Count(d => d.text == "GamePlay/life"));
        Assert.True(play.ShowsText(" Score 00000"));
        Assert.Contains("ad: top banner hidden", play.Printed);
    }

    [Fact]
    public void With_sound_the_mid_music_starts_at_five_seconds_and_the_last_sound_joins_at_twenty_at_half_volume()
    {
        using var play = new Play(3);
        play.ToGamePlay(sound: true);
        // "none" starts no texture name, so Steer has no goal and only dodges cutters; the
        // condition is always false, so it plays the full 5.1 seconds.
        play.Steer("none", () => false, 5.1f);
        Assert.Contains("sound mMidSound._Sound", play.Printed);
        // Another 15 seconds brings the run past 20 seconds of game time.
        play.Steer("none", () => false, 15);
        Assert.Contains("sound LastSound._Sound", play.Printed);
        Assert.Equal(0.5f, GameObject.FindGameObjectWithTag("mMidSound").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void Taps_move_the_girl_one_lane_left_or_right_and_the_middle_toggles_the_inner_lanes()
    {
        using var play = new Play();
        play.ToGamePlay();
        // Select is lazy: the taps happen only when ToArray below walks the list, one tap per
        // entry in order, each followed by reading the lane. x 10 is the left side, 470 the right
        // and 240 the middle of the 480-wide screen.
        var lanes = new[] { (10, 2), (10, 1), (10, 0), (10, 3), (470, 0), (240, 1), (240, 2), (470, 3) }.Select(tap =>
        {
            play.Tap(tap.Item1, 400);
            return Play.GirlLane;
        });
        // From the start lane 3, three left taps reach lane 0 and a fourth gives 3; a right tap
        // then gives 0, two middle taps give 1 and 2, and a right tap gives 3.
        Assert.Equal(new[] { 2, 1, 0, 3, 0, 1, 2, 3 }, lanes.ToArray());
    }

    [Fact]
    public void Girl_lane_for_each_flag_state_and_tap_side()
    {
        using var play = new Play();
        var girl = new Girl();
        // Lanes for the flag states (toggle, flip) = (off,off), (off,on), (on,off), (on,on), tapped left, middle, right.
        int[,] expected = { { 2, 2, 0 }, { 3, 1, 1 }, { 0, 2, 2 }, { 1, 1, 3 } };
        for (int state = 0; state < 4; state++)
            for (int side = 0; side < 3; side++)
            {
                // Both flags are set before every call, so each case starts from a known state and
                // not from the previous tap.
                Girl._mIsToggle = state >= 2;
                Girl._mIsFlip = state % 2 == 1;
                girl.ChangeGirlPosition(new[] { 10f, 240f, 470f }[side]);
                // Lanes are 120 pixels wide (480 / 4), so a lane's left edge is its index times
                // 120; for example, toggle off and flip on with a left tap gives lane 3, so x is
                // 360.
                Assert.Equal(expected[state, side] * 120, girl._mBlackRect.x);
            }
    }

    [Fact]
    public void A_caught_gift_adds_five_and_gift_six_rings_the_bell()
    {
        using var play = new Play(2);
        play.ToGamePlay(sound: true);
        // Up to 120 seconds of chasing gifts, stopping once the bell has rung and at least two
        // gifts are scored.
        Assert.True(play.Steer("GamePlay/Gifts/", () => play.Printed.Contains("sound mBellSound._Sound") && GameModel._mScore >= 10, 120));
        // One more frame lets the score text show the latest score before it is read.
        Driver.Frame();
        int caught = play.Printed.Count(l => l == "sound Gift._Sound" || l == "sound mBellSound._Sound");
        // Ordinary gifts and the bell gift each play a sound and add 5, so the score is five times
        // the number of those sounds.
        Assert.Equal(caught * 5, GameModel._mScore);
        Assert.True(play.ShowsText(" Score " + GameModel._mScore.ToString("00000")));
        // The bell rings exactly when the caught gift has index 5, the sixth gift.
        Assert.Equal(play.Printed.Count(l => l == "_mGifts :index 5"), play.Printed.Count(l => l == "sound mBellSound._Sound"));
    }

    [Fact]
    public void Padding_of_scores_to_five_digits()
    {
        var gamePlay = new GamePlay();
        // Scores are padded with zeros to five digits; a longer number is not cut, so 123456 stays
        // six digits.
        Assert.Equal(new[] { "00007", "00042", "00123", "01234", "12345", "123456" },
            new[] { 7, 42, 123, 1234, 12345, 123456 }.Select(gamePlay.GetTextFromInt));
    }

    [Fact]
    public void Cutter_hits_cost_lives_and_blink_and_the_third_ends_the_run()
    {
        using var play = new Play();
        play.ToGamePlay(sound: true);
        // The life counter counts lives lost, so 1 means the first cutter hit.
        Assert.True(play.Steer(Cutters, () => GameModel._k_LIFE_COUNTER == 1, 60));
        Assert.Contains("sound Cutter._Sound", play.Printed);
        Driver.Frame();
        // After one hit exactly one lost-life icon is drawn.
        Assert.Single(Driver.Draws, d => d.text == "GamePlay/lifep");
        bool blinked = false;
        // The loop's increment runs a frame after each check, so six frames are looked at; the
        // girl has blinked if any of them draws no girl texture.
        for (int i = 0; i < 6; i++, Driver.Frame())
            blinked |= !Driver.Draws.Any(d => d.text.StartsWith("GamePlay/Girl/White/"));
        Assert.True(blinked);

        Assert.True(play.Steer(Cutters, () => GameModel._k_LIFE_COUNTER == 3, 60));
        Assert.Contains("sound GameFailed._Sound", play.Printed);
        Assert.True(play.WaitUntil(() => play.Shows("GamePlay/GameOver"), 2));
        Assert.Equal(GameModel.GameState.GameStateGameOver, GameModel._GameState);
        // The GameOver scene has not loaded 1.9 seconds after the game-over panel appeared, but it
        // loads within the next half second.
        play.Wait(1.9f);
        Assert.Equal("GamePlay", Driver.LoadedLevel);
        Assert.True(play.WaitUntil(() => Driver.LoadedLevel == "GameOver", 0.5f));
    }

    [Fact]
    public void After_a_loss_an_extra_life_falls_and_catching_it_gives_the_life_back()
    {
        using var play = new Play();
        play.ToGamePlay(sound: true);
        Assert.True(play.Steer(Cutters, () => GameModel._k_LIFE_COUNTER == 1, 60));
        // After the first loss, chasing the falling extra life until the counter is back at 0
        // shows that catching it undoes the loss.
        Assert.True(play.Steer("GamePlay/Life/life", () => GameModel._k_LIFE_COUNTER == 0, 90));
        Assert.Contains("sound Life._Sound", play.Printed);
        Driver.Frame();
        Assert.Equal(3, Driver.Draws.Count(d => d.text == "GamePlay/life"));
    }

    [Fact]
    public void The_timer_slows_everything_for_eight_seconds_then_the_speeds_come_back()
    {
        using var play = new Play(3);
        play.ToGamePlay();
        float gift = 0, cutter = 0, life = 0, background = 0;
        // Until the slowdown starts, the condition saves the current speeds on every frame, so the
        // saved values are those from just before the timer was caught.
        Assert.True(play.Steer("GamePlay/GameSlower/timer", () =>
        {
            if (GamePlay.mIsGetGameSlower)
                return true;
            (gift, cutter, life, background) = (GameModel._k_GIFT_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_LIFE_SPEED, GameModel._k_BGMOVEMENT);
            return false;
        }, 120));
        // While slowed, gifts, cutters and lives fall at 5, 7 and 4, and the background scrolls at
        // 0.005.
        Assert.Equal((5f, 7f, 4f, 0.005f), (GameModel._k_GIFT_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_LIFE_SPEED, scroll._mSpeedConst));

        // The timer drawn at y 7 is the icon shown during the slowdown, not a falling timer.
        bool Icon() => Driver.Draws.Any(d => d.text == "GamePlay/GameSlower/timer" && d.rect.y == 7);
        var icon = new System.Collections.Generic.List<(float time, bool shown)>();
        float caught = Time.time;
        Assert.True(play.Steer("none", () =>
        {
            icon.Add((Time.time - caught, Icon()));
            return !GamePlay.mIsGetGameSlower;
        }, 9));
        // Within one frame or so of tolerance, the slowdown ends eight seconds after the catch.
        Assert.InRange(icon.Last().time, 7.9f, 8.1f);
        // The icon stays on for about the first six seconds, then blinks: it is hidden on some
        // frame after 6 s and shown again before the end.
        Assert.All(icon.Where(i => i.time > 0 && i.time < 5.9f), i => Assert.True(i.shown));
        Assert.Contains(icon, i => i.time > 6 && !i.shown);
        Assert.Contains(icon, i => i.time > 6.2f && i.time < 7.9f && i.shown);
        // The background is checked through scroll's speed against the _k_BGMOVEMENT value saved
        // before the catch.
        Assert.Equal((gift, cutter, life, background), (GameModel._k_GIFT_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_LIFE_SPEED, scroll._mSpeedConst));
        Driver.Frame();
        Assert.False(Icon());
    }

    [Fact]
    public void Every_thirty_seconds_the_speeds_step_up()
    {
        using var play = new Play(3);
        play.ToGamePlay();
        // At 29.9 seconds no step has happened yet, so gifts still fall at 10.
        play.Steer("none", () => false, 29.9f);
        Assert.Equal(10f, GameModel._k_GIFT_SPEED);
        play.Steer("none", () => false, 0.2f);
        // Just after 30 seconds: gifts 11, lives 10, cutters 13, the timer 9, and the extra life's
        // start time 20.
        Assert.Equal((11f, 10f, 13f, 9f, 20f), (GameModel._k_GIFT_SPEED, GameModel._k_LIFE_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_GAMESLOWER_SPEED, GameModel._k_LIFE_INI_TIME));
        Assert.Equal(0.011f, scroll._mSpeedConst, 4);
    }

    [Fact]
    public void The_ramp_keeps_each_cap_and_stops_once_the_background_is_at_top_speed()
    {
        using var play = new Play(3);
        play.ToGamePlay();
        (GameModel._k_GIFT_SPEED, GameModel._k_LIFE_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_GAMESLOWER_SPEED, GameModel._k_LIFE_INI_TIME) = (15, 12, 14, 11, 10);
        GameModel._k_BGMOVEMENT = 0.0195f;
        play.Steer("none", () => false, 30.1f);
        Assert.Equal((15f, 12f, 15f, 11f, 10f), (GameModel._k_GIFT_SPEED, GameModel._k_LIFE_SPEED, GameModel._k_CUTTER_SPEED, GameModel._k_GAMESLOWER_SPEED, GameModel._k_LIFE_INI_TIME));
        GameModel._k_GIFT_SPEED = 10;
        // After gifts are set back to 10, the second step still raises them to 11 and the third
        // leaves them at 11.
        play.Steer("none", () => false, 30);
        Assert.Equal(11f, GameModel._k_GIFT_SPEED);
        play.Steer("none", () => false, 30);
        Assert.Equal(11f, GameModel._k_GIFT_SPEED);
    }

    [Fact]
    public void Passing_the_saved_best_slides_in_the_high_score_banner()
    {
        using var play = new Play(2);
        play.ToMenu();
        // The best score is set after reaching the menu, so the run started by the tap below reads
        // 5 as the best.
        PlayerPrefs.SetInt("LocalTopScore", 5);
        play.TapTexture("Menu/1");
        Driver.Frame();
        Assert.True(play.Steer("GamePlay/Gifts/", () => GameModel._mScore == 5, 60));
        play.Wait(0.5f);
        // Equalling the best is not enough: half a second later the banner is still off screen at
        // y -100.
        Assert.Equal(-100, play.Find("GamePlay/highScore").Value.y);
        Assert.True(play.Steer("GamePlay/Gifts/", () => GameModel._mScore > 5, 60));
        // Once the score passes 5, the banner slides down to y 120 or lower within two seconds.
        Assert.True(play.WaitUntil(() => play.Find("GamePlay/highScore").Value.y >= 120, 2));
    }

    [Fact]
    public void Pause_shows_three_buttons_and_the_banner_resume_restart_store_and_back_to_menu()
    {
        using var play = new Play();
        play.ToGamePlay();
        play.Steer("GamePlay/Gifts/", () => GameModel._mScore > 0, 60);
        // Back sends the escape key for one frame, which pauses the run.
        play.Back();
        Assert.Equal(GameModel.GameState.GameStatePaused, GameModel._GameState);
        Assert.True(play.Shows("GamePlay/Pause/bg") && play.Shows("GamePlay/Pause/1") && play.Shows("GamePlay/Pause/2") && play.Shows("GamePlay/Pause/3"));
        Assert.Equal("ad: top banner shown", play.Printed.Last(l => l.Contains("top banner")));

        // The third pause button opens the store page of another package.
        play.TapTexture("GamePlay/Pause/3");
        Assert.Contains("OpenURL market://details?id=com.example.rhymes_storystore", play.Printed);
        // The second button resumes, keeping the score, and hides the top banner again.
        play.TapTexture("GamePlay/Pause/2");
        Driver.Frame();
        Assert.Equal(GameModel.GameState.GameStatePlaying, GameModel._GameState);
        Assert.True(play.ShowsText(" Score " + GameModel._mScore.ToString("00000")) && GameModel._mScore > 0);
        Assert.Equal("ad: top banner hidden", play.Printed.Last(l => l.Contains("top banner")));

        play.Back();
        // The first button restarts: the GamePlay scene loads a second time and the score goes
        // back to 0.
        play.TapTexture("GamePlay/Pause/1");
        Driver.Frame();
        Assert.Equal(2, play.Printed.Count(l => l == "scene GamePlay"));
        Assert.Equal(0, GameModel._mScore);

        // The first Back pauses again, and Back while paused leaves for the menu.
        play.Back();
        play.Back();
        Assert.Equal("Menu", Driver.LoadedLevel);
    }
}
