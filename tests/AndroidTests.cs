/*
 * Checks the Android helpers against the simulated phone (installed packages, package name, label
 * and the share intent), and the rate-us handler's static delegates. The first test runs the real
 * game; the second calls the handler's static members only.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AndroidTests
{
    [Fact]
    public void Utility_reads_the_phone_and_shares_the_game()
    {
        using var play = new Play();
        Assert.True(ElnonorUtilityAndroid.IsPackageInstalled(AndroidPhone.PackageName));
        Assert.False(ElnonorUtilityAndroid.IsPackageInstalled("com.example.absent"));
        Assert.Equal(AndroidPhone.PackageName, ElnonorUtilityAndroid.GetPackageName());
        Assert.Equal(AndroidPhone.Label, ElnonorUtilityAndroid.GetGameName());

        // Four seconds is past the three-second splash, so the Menu scene and its Menu component
        // exist by now.
        play.Wait(4);
        ElnonorUtilityAndroid.ShareApUrl(Driver.Objects.Single(o => o.name == "Menu").GetComponent<Menu>());
        // ShareApUrl only queues the share; the intent reaches the phone during the next frame,
        // which is why the list is still empty here.
        Assert.Empty(AndroidPhone.StartedIntents);
        Driver.Frame();
        Play.AssertOneShareIntent();
    }

    [Fact]
    public void RateUs_handler_calls_its_subscribers_and_nothing_without_one()
    {
        // With no subscriber these calls must return without throwing, which is all this pair of
        // calls checks.
        ELNONOR_RateUS_Handler.showRateUsDialog();
        ELNONOR_RateUS_Handler.ShowShareDialog();
        int rated = 0, shared = 0;
        ELNONOR_RateUS_Handler.RateMyApp rate = () => rated++;
        ELNONOR_RateUS_Handler.ShareMyApp share = () => shared++;
        ELNONOR_RateUS_Handler._myEvent += rate;
        ELNONOR_RateUS_Handler._myShareApp += share;
        // The delegates are static and outlive this test, so the finally block removes both
        // handlers even if an assert fails; otherwise later tests would count these calls.
        try
        {
            ELNONOR_RateUS_Handler.showRateUsDialog();
            ELNONOR_RateUS_Handler.ShowShareDialog();
            Assert.Equal((1, 1), (rated, shared));
        }
        finally
        {
            ELNONOR_RateUS_Handler._myEvent -= rate;
            ELNONOR_RateUS_Handler._myShareApp -= share;
        }
    }
}
