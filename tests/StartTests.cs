/*
 * Checks a fresh start: the 60 fps target, ad setup, the opening giving way to the main menu after
 * 3 s, background scaling, side bar sounds, and that going to play and home adds no second ads
 * object and logs no ads initialization.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheOpeningThenTheMenu()
    {
        using var game = new GameRun();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Contains("Ads: banner hidden", game.Output);
        Assert.Contains("interstitial android-test-interstitial-AfterPlay loaded", game.Output);
        Assert.True(game.Active("Opening"));
        Assert.False(game.Active("Main"));
        game.Do("wait 3");
        Assert.False(game.Active("Opening"));
        Assert.True(game.Active("Main"));
        // A fresh start has no card yet, and the cards button stays hidden.
        Assert.False(game.Active("CardsButton"));
        // 1080 / 576 = 1.875, compared to three decimals.
        Assert.Equal(1080f / 576f, game.Find("Background").transform.localScale.x, 3);
        game.Take();
        game.Do("call GameController ToggleSideBar", "call GameController ToggleSideBar", "call GameController ButtonSound");
        // The paw open and close sounds come before the button sound, in call order.
        Assert.Matches("PawOpen.*\n.*PawClose.*\n.*Sound: Button", game.Output);
        game.Do("call GameController PlayClick", "call GameController HomeClick", "wait 1");
        Assert.Single(Engine.Roots.Where(r => r.GetComponent<AdsController>() != null));
        Assert.DoesNotContain("Ads: initialized", game.Output);
    }
}
