/*
 * Walks the splash and menu as a player would: timing, the sound question, the rate-us prompt, the
 * info pages, the outside links and the escape key. Restart keeps the prefs file, so the tests
 * that restart show what a later start of the same phone remembers, such as the answer to the
 * rating prompt.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Splash_leaves_for_the_menu_after_three_seconds_or_a_touch()
    {
        using var play = new Play();
        play.Wait(2.9f);
        Assert.True(play.Shows("Splash/splash"));
        // The splash lasts three seconds, so 3.1 seconds in all is past it.
        play.Wait(0.2f);
        Assert.Equal("Menu", Driver.LoadedLevel);
        Driver.Frame();
        Assert.True(play.Shows("Menu/Popup/yes") && play.Shows("Menu/Popup/no"));

        play.Restart();
        // A touch one second in leaves the splash at once, without the full three seconds.
        play.Wait(1);
        play.Tap(10, 10);
        Assert.Equal("Menu", Driver.LoadedLevel);
    }

    [Fact]
    public void Sound_question_sets_the_music_and_the_rate_us_prompt_comes_from_the_second_start()
    {
        using var play = new Play();
        play.ToMenu(sound: false);
        play.Wait(1);
        // When the sound question is answered no, the menu music never plays.
        Assert.DoesNotContain("sound Menu._Sound", play.Printed);
        Assert.True(play.Shows("Menu/1"));

        play.Restart();
        // The first start did not prompt; from the second start on the prompt shows, and
        // keepRateUs stops ToMenu from dismissing it.
        play.ToMenu(sound: true, keepRateUs: true);
        Assert.True(play.Shows("rateus/bg"));
        play.Back();
        Driver.Frame();
        Assert.True(play.Shows("Menu/1"));
        Assert.Contains("sound Menu._Sound", play.Printed);

        play.Restart();
        play.ToMenu(keepRateUs: true);
        Assert.True(play.Shows("rateus/bg"));
    }

    [Fact]
    public void Rate_us_like_opens_the_store_page_and_closes_the_prompt_for_good()
    {
        using var play = new Play();
        play.ToMenu();
        play.Restart();
        play.ToMenu(keepRateUs: true);
        play.TapTexture("rateus/1");
        Assert.Contains("OpenURL market://details?id=" + AndroidPhone.PackageName, play.Printed);
        // A like stores 1000 under "rate", and the later start below no longer prompts.
        Assert.Equal(1000, PlayerPrefs.GetInt("rate"));
        Driver.Frame();
        Assert.True(play.Shows("Menu/1") && !play.Shows("rateus/bg"));

        play.Restart();
        play.ToMenu(keepRateUs: true);
        Assert.False(play.Shows("rateus/bg"));
    }

    [Fact]
    public void About_and_help_open_and_back_returns_to_the_menu()
    {
        using var play = new Play();
        play.ToMenu();
        foreach (var (button, page) in new[] { ("Menu/4", "Menu/About-A"), ("Menu/5", "Menu/Help") })
        {
            play.TapTexture(button);
            // An info page is the only texture drawn while it is open.
            Assert.Equal(new[] { page }, Driver.Draws.Select(d => d.text));
            play.Back();
            Driver.Frame();
            Assert.True(play.Shows("Menu/1"));
        }
    }

    [Fact]
    public void Store_like_and_share_links()
    {
        using var play = new Play();
        play.ToMenu();
        play.TapTexture("Menu/3");
        play.TapTexture("Menu/6");
        play.TapTexture("Menu/7");
        Assert.Contains("OpenURL http://store.example/UC.ASPX?type=2", play.Printed);
        Assert.Contains("OpenURL https://www.facebook.com/pages/Example-Games-Studio/100000000000000", play.Printed);
        Play.AssertOneShareIntent();
    }

    [Fact]
    public void Back_on_the_menu_asks_for_the_missing_promotion_scene_and_stays()
    {
        using var play = new Play();
        play.ToMenu();
        play.Back();
        Driver.Frame();
        // The Promotion scene is not in the scene table, so the request only logs that it could
        // not be loaded, and the menu stays.
        Assert.Contains(play.Printed, l => l.StartsWith("Level 'Promotion'") && l.Contains("couldn't be loaded"));
        Assert.Equal("Menu", Driver.LoadedLevel);
        Assert.True(play.Shows("Menu/1"));
    }
}
