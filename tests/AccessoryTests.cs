/*
 * Plays the accessory stage through GameRun's typed commands ("wait", "drag", "call") and checks
 * the result by reading object names, textures, button positions, static controller state and
 * printed output. The steps covered are dropping accessories on the bear, getting free items from
 * rewarded videos, and buying collections in the shop. Each test ends by disposing its run, which
 * resets the engine and fails if any unexpected exception was recorded. The last test also
 * restarts on the same data folder, to check that a purchase is still there after a new start.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AccessoryTests
{
    /// <summary>The food bar, then skip: the accessory bar and the buttons start to slide in.</summary>
    private static GameRun ToAccessories()
    {
        // Stops right after SkipFood and, unlike GameRun.ToAccessories, adds no "wait 4". This
        // lets the first test watch the buttons slide in; the other tests add the wait themselves.
        return new GameRun().ToFood().Do("wait 1", "call BearBuilder SkipFood");
    }

    /// <summary>
    /// The slot's first child is named after the item the slot currently offers, so a name such as
    /// 1_x_2 shows how far that slot has advanced.
    /// </summary>
    private static string Slot(GameRun game, int i) { return game.Find("Acc#" + i).transform.GetChild(0).name; }

    private static float X(GameRun game, string button) { return game.Find(button).transform.localPosition.x; }

    /// <summary>
    /// Gives null when the part is not found, since Active treats a failed Find as inactive, and
    /// also when the material has no _MainTex.
    /// </summary>
    private static string Tex(GameRun game, string part)
    {
        var go = game.Find(part);
        return go == null ? null : go.GetComponent<Renderer>().material.GetTexture("_MainTex")?.name;
    }

    [Fact]
    public void AccessoriesGoWhereTheyAreDroppedAndTheSlotGetsTheNext()
    {
        using var game = ToAccessories();
        // The buttons slide in one after another. At 1.2 s RemoveAds has left its start x of 840
        // while Fairy is still there, and 0.5 s later Fairy moves while Rainbow waits.
        game.Do("wait 1.2");
        Assert.True(X(game, "RemoveAds") < 840 && X(game, "Fairy") == 840);
        game.Do("wait 0.5");
        Assert.True(X(game, "Fairy") < 840 && X(game, "Rainbow") == 840);
        game.Do("wait 2");
        Assert.All(new[] { "RemoveAds", "Fairy", "Rainbow", "Sports" }, b => Assert.Equal(540, X(game, b)));
        // "All" stays hidden while no collection is bought; the paid test sees it at 540.
        Assert.False(game.Active("All"));

        // Dropping slot 1 and then slot 2 at the bear's centre dresses the head and the body, and
        // each slot moves on to its next item (1_x_1 becomes 1_x_2).
        game.Do("drag Acc#1 0 0", "drag Acc#2 0 0");
        Assert.Equal("1_x_1", Tex(game, "HeadAcc"));
        Assert.Equal("2_x_1", Tex(game, "BodyAcc"));
        Assert.Equal("1", Tex(game, "ArmTopLeft"));
        Assert.Equal(new[] { "1_x_2", "2_x_2", "3_x_1" }, new[] { 1, 2, 3 }.Select(i => Slot(game, i)));
        // A second body drop replaces the body item with 2_x_2. Slot 3 dropped to the left and
        // then to the right fills AccSlot1 and AccSlot2 and hides both arms, and slot 3 advances
        // twice to 3_x_3.
        game.Do("drag Acc#2 0 0", "drag Acc#3 -200 0", "drag Acc#3 200 0");
        Assert.Equal("2_x_2", Tex(game, "BodyAcc"));
        Assert.False(game.Active("ArmTopLeft") || game.Active("ArmTopRight"));
        Assert.Equal("3_x_1", Tex(game, "AccSlot1"));
        Assert.Equal("3_x_2", Tex(game, "AccSlot2"));
        Assert.Equal("3_x_3", Slot(game, 3));

        var bear = BearBehaviour.Instance.name;
        // The bear object's own name is the target for these calls. TurnAcc false moves BodyAcc to
        // sorting order 9, and TurnAcc true puts it back to 0.
        game.Do("call " + bear + " RemoveAcc HeadAcc", "call " + bear + " TurnAcc BodyAcc false");
        Assert.False(game.Active("HeadAcc"));
        Assert.Equal(9, game.Get<Renderer>("BodyAcc").sortingOrder);
        game.Do("call " + bear + " TurnAcc BodyAcc true");
        Assert.Equal(0, game.Get<Renderer>("BodyAcc").sortingOrder);
    }

    [Fact]
    public void WatchingAVideoGrantsTheNextFreeItem()
    {
        using var game = ToAccessories();
        // While the video plays, time is stopped and the sound and effects are muted. After one
        // more second everything is back, and the free-item count has gone from its starting 3 to
        // 4.
        game.Do("wait 4", "call AccessoryController RewardedVideo", "call RewardPopup Watch", "wait 0.5");
        Assert.False(game.Active("RewardPopup"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(SoundController.Sound);
        Assert.True(SoundController.Instance.effects.mute);
        game.Do("wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(SoundController.Sound && !SoundController.Instance.effects.mute);
        Assert.Equal(4, AccessoryDataController.Instance.FreeAccNumber);
        Assert.True(game.Active("Lamp4") && !game.Active("Lamp5"));
        // Every slot jumps to the newly granted item 4, and a rewarded video is available again.
        Assert.Equal(new[] { "1_x_4", "2_x_4", "3_x_4" }, new[] { 1, 2, 3 }.Select(i => Slot(game, i)));
        Assert.True(AdsController.Instance.RewardedAvailable());
    }

    [Fact]
    public void TenFreeItemsAtMostThenTheFirstButtonOpensXmas()
    {
        using var game = ToAccessories();
        game.Do("wait 4");
        for (int n = 4; n <= 10; n++)
        {
            // Each watched video raises the free count by one, from 4 up to 10. The ShowType turns
            // to Xmas only once the count reaches 10, and the RemoveAds button then shows the
            // XmasButton sprite.
            game.Do("call AccessoryController RewardedVideo", "call RewardPopup Watch", "wait 1.2");
            Assert.Equal(n, AccessoryDataController.Instance.FreeAccNumber);
            Assert.Equal(n < 10 ? IAP.All : IAP.Xmas, AccessoryDataController.Instance.ShowType);
        }
        Assert.Equal("3_x_10", Slot(game, 3));
        Assert.Equal("XmasButton", game.Get<UnityEngine.UI.Image>("RemoveAds").sprite.name);

        // A reward taken through GameController's popup at 10 leaves the count at 10.
        game.Do("call GameController ShowRewardedPopup", "call RewardPopup Watch", "wait 1.2");
        Assert.Equal(10, AccessoryDataController.Instance.FreeAccNumber);
        Assert.True(game.Active("Lamp10"));
        // Take clears the output, so the next check sees only what RewardedVideo printed. At 10
        // that is FreeAccButton, with no popup and the slots back at their first items.
        game.Take();
        game.Do("call AccessoryController RewardedVideo");
        Assert.Contains("FreeAccButton", game.Output);
        Assert.False(game.Active("RewardPopup"));
        Assert.Equal(new[] { "1_x_1", "2_x_1", "3_x_1" }, new[] { 1, 2, 3 }.Select(i => Slot(game, i)));
    }

    [Fact]
    public void WithNoVideoThePopupSaysSoAndGrantsNothing()
    {
        using var game = new GameRun();
        // At this point no rewarded video is ready. Watching only shows the message and hides the
        // watch button, and the free count stays at its starting 3.
        game.Do("wait 3", "call GameController ShowRewardedPopup", "call RewardPopup Watch", "wait 2");
        Assert.Equal("No video is ready. Please try again later.", game.Get<UnityEngine.UI.Text>("Message").text);
        Assert.False(game.Active("WatchButton"));
        game.Do("call RewardPopup Close", "call GameController PlayClick", "wait 1");
        Assert.Equal(3, AccessoryDataController.Instance.FreeAccNumber);
    }

    [Fact]
    public void TheShopListsTheProductsAndAnUnpaidBuyUnlocksNothing()
    {
        using var game = ToAccessories();
        game.Do("wait 4");
        foreach (var button in new[] { "BuyFairy", "BuyRainbow", "BuySports" })
        {
            // Take clears the output each round, so the Contains check only sees this button's
            // output. Substring(3) turns "BuyFairy" into the product name "Fairy". GameRun.Start
            // set AnswerPaid to false, so no purchase is paid.
            game.Take();
            game.Do("call AccessoryController " + button);
            Assert.Contains("Shop opened from accessories", game.Output);
            Assert.Equal("Fairy: not bought\nRainbow: not bought\nSports: not bought\nRemoveAds: not bought", game.Get<UnityEngine.UI.Text>("Products").text);
            game.Do("call ShopPopup Buy " + button.Substring(3), "call ShopPopup Close");
        }
        Assert.False(PurchaseController.Instance.AnyCollectionBought);
        Assert.False(game.Active("All") || game.Active("ShopPopup"));
        Assert.Equal(new[] { "1_x_1", "2_x_1", "3_x_1" }, new[] { 1, 2, 3 }.Select(i => Slot(game, i)));

        // The shop opened from the home screen also leaves RemoveAds unpaid, so ads stay on.
        game.Do("call GameController HomeClick", "wait 1", "call GameController OpenShop", "call ShopPopup Buy RemoveAds");
        Assert.Contains("Purchase: RemoveAds not paid", game.Output);
        Assert.Contains("RemoveAds: not bought", game.Get<UnityEngine.UI.Text>("Products").text);
        Assert.True(AdsController.Instance.Ads);
    }

    [Fact]
    public void APaidBuyUnlocksTheCollectionAndRemoveAdsTurnsAdsOff()
    {
        using var game = ToAccessories();
        game.Do("wait 4");
        // From here the store answers every purchase as paid. The 0.6 s wait lets the purchase
        // finish before its date and state are checked.
        Billing.Store.AnswerPaid = true;
        game.Do("call AccessoryController BuyFairy", "call ShopPopup Buy Fairy", "wait 0.6");
        Assert.True(PurchaseController.Instance.Bought(IAP.Fairy) && PurchaseController.Instance.AnyCollectionBought);
        Assert.True(DateTime.Now - AccessoryDataController.Instance.paidCollections[0].DateBought < TimeSpan.FromMinutes(1));
        Assert.StartsWith("Fairy: bought\nRainbow: not bought", game.Get<UnityEngine.UI.Text>("Products").text);
        Assert.Equal(540, X(game, "All"));
        // Once the Fairy collection is owned, every slot offers its first f item, and "All"
        // appears at 540.
        Assert.Equal(new[] { "1_f_1", "2_f_1", "3_f_1" }, new[] { 1, 2, 3 }.Select(i => Slot(game, i)));
        // Slot 3 dropped to the left dresses PawRight, and AccSlot1 stays hidden.
        game.Do("drag Acc#3 -200 0");
        Assert.Equal("3_f_1", Tex(game, "PawRight"));
        Assert.False(game.Active("AccSlot1"));
        game.Do("call AccessoryController ShowAll", "drag Acc#1 0 0", "drag Acc#1 0 0", "drag Acc#1 0 0");
        Assert.Equal("1_f_1", Slot(game, 1));

        game.Take();
        // Buying RemoveAds destroys the banner. The next SkipFood then skips the AfterAccessories
        // ad and goes straight to the photo step.
        game.Do("call ShopPopup Buy RemoveAds", "call ShopPopup Close", "call BearBuilder SkipFood", "wait 2");
        Assert.False(AdsController.Instance.Ads);
        Assert.Contains("banner android-test-banner destroyed", game.Output);
        Assert.DoesNotContain("AfterAccessories shown", game.Output);
        Assert.True(game.Active("PhotoButton") && game.Active("BearSwitch") && !game.Active("Bar8"));
        Assert.Contains("Sound: TakeSelfie", game.Output);

        // A new start with ads off: the builder scene's second ads controller meets no banner.
        game.Quit();
        // Start keeps the data folder, so the bought RemoveAds is still in effect. The builder
        // scene then has to start without any banner and without errors.
        game.Start();
        game.Do("wait 3", "call GameController PlayClick", "wait 1");
        Assert.True(game.Active("Bar0") && Engine.Errors.Count == 0);
    }
}
