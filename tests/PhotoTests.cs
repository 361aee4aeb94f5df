/*
 * Drives a full game run through the photo step, the card maker and the gallery, and checks what
 * becomes active, what the run logs and which files appear. Each test builds a GameRun, sends it
 * string commands through Do (calls, waits, drags, scrolls) and then reads scene objects,
 * singletons and the collected output. Take is called before steps whose log lines are checked.
 * The helpers reach photo mode from the accessory bar and compare positions with a 0.01 tolerance.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoTests
{
    /// <summary>From the accessory bar, SkipFood: the interstitial is open and photo mode behind it.</summary>
    private static GameRun ToPhoto(GameRun game)
    {
        return game.ToAccessories().Do("call BearBuilder SkipFood");
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void SkipFromAccessoriesTakesAndSavesAPhoto()
    {
        using var game = new GameRun();
        // Watching the rewarded video leaves the reward panel, Bar8 and the accessory controller
        // active, and SkipFood must then hide all three.
        game.ToAccessories().Do("call AccessoryController RewardedVideo", "call RewardPopup Watch", "wait 2");
        Assert.True(game.Active("RewardPanel") && game.Active("Bar8") && game.Active("AccessoryController"));
        game.Take();
        game.Do("call BearBuilder SkipFood");
        // The AfterAccessories interstitial is shown but not yet closed, while the photo controls
        // are already active behind it.
        Assert.Contains("interstitial android-test-interstitial-AfterAccessories shown", game.Output);
        Assert.DoesNotContain("closed", game.Output);
        Assert.False(game.Active("Bar8") || game.Active("AccessoryController") || game.Active("RewardPanel"));
        Assert.True(game.Active("BearSwitch") && game.Active("PhotoButton"));
        var cam = BearBuilder.Instance.cameraImage;
        // At 2.8 s the front camera has started with a 1280-wide preview and the interstitial
        // closed before the selfie prompt sound, but the Photo sound is not yet due; it follows
        // within another 0.4 s.
        game.Do("wait 2.8");
        Assert.Contains("NatCam: front camera started", game.Output);
        Assert.True(cam.preview.enabled);
        Assert.Equal(1280, cam.preview.texture.width);
        Assert.Matches("AfterAccessories closed\n(.*\n)*Sound: TakeSelfie_", game.Output);
        Assert.DoesNotMatch(@"Sound: Photo\d", game.Output);
        game.Do("wait 0.4");
        Assert.Matches(@"Sound: Photo\d", game.Output);

        var bear = BearBehaviour.Instance;
        var scale = bear.transform.localScale;
        // Each switch takes 0.6 s: the first moves the bear to (0, -200) at 0.7 of its scale, and
        // the second restores both.
        game.Do("call BearSwitch Switch", "wait 0.6");
        Near(new Vector3(0, -200), bear.transform.position);
        Assert.Equal(scale * 0.7f, bear.transform.localScale);
        game.Do("call BearSwitch Switch", "wait 0.6");
        Near(Vector3.zero, bear.transform.position);
        Assert.Equal(scale, bear.transform.localScale);

        // True while any voice's photosession clip is playing; shows that taking a shot silences
        // the bear and retaking resumes it.
        bool Talking() => SoundController.Instance.voices.SelectMany(v => v.photosession).Any(s => s.isPlaying);
        Assert.True(Talking());
        game.Do("call BearBuilder MakePhoto");
        // MakePhoto holds a texture that is not the preview's, pauses the bear and its voice and
        // shows the confirm button; RetakePhoto undoes all three.
        Assert.True(cam.shot.enabled && cam.shot.texture != null && cam.shot.texture != cam.preview.texture);
        Assert.True(bear.Animation.Paused && !Talking() && game.Active("PhotoConfirmButton"));
        game.Do("call BearBuilder RetakePhoto");
        Assert.False(cam.shot.enabled || bear.Animation.Paused || !Talking());

        // Confirming saves the first shot as shot1.png in the data folder, 1920 pixels high.
        game.Do("call BearBuilder MakePhoto", "call BearBuilder ConfirmPhoto", "wait 0.1");
        var images = ImageManager.Instance;
        Assert.Equal(1, images.ShotId);
        Assert.Equal(Path.Combine(game.DataFolder, "shot1.png"), images.TempPath("1"));
        // The 2x2 texture only holds the result; LoadImage resizes it to the PNG's size.
        var png = new Texture2D(2, 2);
        Assert.True(png.LoadImage(File.ReadAllBytes(images.TempPath("1"))));
        Assert.Equal(1920, png.height);
        var mask = BearBuilder.Instance.capturedShotMask;
        // The captured shot first shows nearly full height, with no ribbon yet.
        Assert.True(mask.sizeDelta.y > 1800 && game.Active("Frame") && game.Active("CapturedShot"));
        Assert.False(game.Active("SavingRibbon"));
        game.Do("wait 1.5");
        // After 1.5 s the mask settles at 1080 / 0.776, about 1391.8, checked to one decimal,
        // while the ribbon and Bar9 appear and the card's first child is named 1_1.
        Assert.Equal(1080 / 0.776f, mask.sizeDelta.y, 1);
        Assert.True(game.Active("SavingRibbon") && game.Active("Bar9"));
        Assert.Equal("1_1", game.Find("Card").transform.GetChild(0).name);
        // Exactly one file lands in the BuildBear folder, and the ribbon is gone one second later.
        Assert.Single(Directory.GetFiles(Path.Combine(game.Folder, "BuildBear")));
        game.Do("wait 1");
        Assert.False(game.Active("SavingRibbon"));
    }

    /// <summary>The pose waits for two seconds of unpaused animation; confirming before it ends the wait.</summary>
    [Fact]
    public void ThePoseCountsOnlyUnpausedTimeAndConfirmStopsIt()
    {
        using var game = new GameRun();
        // MakePhoto after 1.5 s pauses the pose; the next 3 s do not count, so the 2 s pose has
        // not ended and no Photo sound plays. Confirming then ends the wait, so even 8 s later
        // none plays.
        ToPhoto(game).Do("wait 1.5", "call BearBuilder MakePhoto", "wait 3");
        Assert.DoesNotMatch(@"Sound: Photo\d", game.Output);
        game.Do("call BearBuilder ConfirmPhoto", "wait 8");
        Assert.DoesNotMatch(@"Sound: Photo\d", game.Output);
    }

    /// <summary>Once the camera was asked for, a refused permission shows the popup at the builder's start and
    /// instead of the camera; the photo is still taken.</summary>
    [Fact]
    public void WithoutCameraPermissionThePopupShowsAndThePhotoGoesOn()
    {
        using var game = new GameRun();
        game.ToCard().Do("call GameController HomeClick", "wait 1");
        Device.DeviceServices.CameraPermission = false;
        game.Do("call GameController PlayClick", "wait 1");
        // With permission refused, PlayClick shows the popup at the builder's start, and Close
        // hides it before the photo step.
        Assert.True(game.Active("PermissionPopup") && game.Active("PermissionButton"));
        game.Do("call PermissionPopup Close", "wait 0.1");
        Assert.False(game.Active("PermissionPopup"));
        game.Take();
        // In photo mode the popup returns in place of the camera: no start is logged and the
        // preview stays off, yet the selfie prompt still plays.
        ToPhoto(game).Do("wait 1.5");
        Assert.True(game.Active("PermissionPopup"));
        Assert.DoesNotContain("NatCam: front camera started", game.Output);
        Assert.False(BearBuilder.Instance.cameraImage.preview.enabled);
        Assert.Contains("Sound: TakeSelfie_", game.Output);
        // The photo still completes and is saved under id 2, and the flow reaches Bar9.
        game.Do("wait 2", "call BearBuilder MakePhoto", "call BearBuilder ConfirmPhoto", "wait 1.5");
        Assert.Matches(@"Sound: Photo\d", game.Output);
        Assert.True(ImageManager.Instance.ScreenshotExists("2") && game.Active("Bar9"));
    }

    [Fact]
    public void TheCardIsMadeSavedAndFinished()
    {
        using var game = new GameRun();
        // Card#1 sets background 1_1; the slogan dropped at y 800 ends at (0, 600), and the
        // sticker dragged to x 400 and then 500 ends at (290, 0).
        game.ToCard().Do("drag Card#1 0 0", "drag Card#2 0 800", "drag Card#3 400 0", "drag Card#3 500 0");
        Assert.Equal("1_1", BearBuilder.Instance.cardBg.sprite.name);
        Assert.True(game.Active("CardBg"));
        Assert.Contains("CardSloganDrop {card_slogan_id: 2_1}\nAnalytics: CardStickerDrop {card_sticker_id: 3_1}\n", game.Output);
        var placed = BearBuilder.Instance.cardsSlot;
        Assert.Equal(2, placed.childCount);
        Near(new Vector3(0, 600), placed.GetChild(0).position);
        Near(new Vector3(290, 0), placed.GetChild(1).position);
        // Moving the placed sticker to (400, -500) keeps y -500 but again ends at x 290.
        game.Do("drag CardAcc#2 400 -500");
        Near(new Vector3(290, -500), placed.GetChild(1).position);
        // Dragging a placed piece to y 900 takes it off the card, leaving one.
        game.Do("drag CardAcc 0 900", "wait 0.1");
        Assert.Equal(1, placed.childCount);

        // Deleting the saved shot shows that SkipFood writes it again, and the shot id stays 1
        // rather than advancing.
        var shot = ImageManager.Instance.TempPath("1");
        File.Delete(shot);
        game.Take();
        game.Do("call BearBuilder SkipFood", "wait 0.1");
        Assert.True(File.Exists(shot));
        Assert.Equal(1, ImageManager.Instance.ShotId);
        Assert.False(game.Active("Bar9") || game.Active("BlueBar") || game.Active("SkipFoodButton"));
        // The second ribbon shows after 1.5 s and is gone after 3 s, with the bear back at the
        // origin in Secret2; 3.5 s later the secret sound and the AfterSecret interstitial have
        // come and the final screen replaces the card.
        game.Do("wait 1.5");
        Assert.True(game.Active("SavingRibbon2"));
        game.Do("wait 1.5");
        Assert.False(game.Active("SavingRibbon2"));
        Assert.Equal("Secret2", BearBehaviour.Instance.Animation.name);
        Near(Vector3.zero, BearBehaviour.Instance.transform.position);
        game.Do("wait 3.5");
        Assert.Contains("Sound: Secret_", game.Output);
        Assert.Contains("interstitial android-test-interstitial-AfterSecret shown", game.Output);
        Assert.True(game.Active("FinalScreen"));
        Assert.False(game.Active("CardBg") || game.Active("Frame") || game.Active("CardsSlot"));

        game.Do("call GameController ShareClick");
        Assert.True(game.Active("SharePanel"));
        // Restart returns to Bar0 with bears offered; Home reaches the main menu, where the cards
        // button now shows, unlike on a fresh start.
        game.Do("call GameController RestartClick", "wait 1");
        Assert.False(game.Active("FinalScreen"));
        Assert.True(game.Active("Bar0") && game.Find("Bear#3") != null);
        game.Do("call GameController HomeClick", "wait 3");
        Assert.True(game.Active("Main") && game.Active("CardsButton"));
    }

    [Fact]
    public void TheGalleryShowsSavedCardsAndSharesOne()
    {
        using var game = new GameRun();
        var images = ImageManager.Instance;
        for (int i = 1; i <= 13; i++)
        {
            // Each pass makes a screenshot id and saves a texture i pixels wide, so a slot's
            // texture width tells which shot it shows.
            images.CreateScreenshot();
            images.SaveToGallery(new Texture2D(i, 2));
        }
        game.Do("wait 3", "call GameController GalleryClick", "wait 0.1");
        // Thirteen saves fill rows up to Row5; only slots in view hold textures, so slot 13 starts
        // inactive and unloaded.
        Assert.True(game.Active("Row5"));
        Assert.False(game.Active("Row6"));
        var items = game.Get<Gallery>("GalleryPopup").holders.SelectMany(h => h.items).ToList();
        // The first four slots show shots 1 to 4 in order.
        Assert.Equal(new[] { 1, 2, 3, 4 }, items.Take(4).Select(i => i.image.texture.width));
        Assert.True(items[3].item.activeSelf);
        Assert.False(items[12].item.activeSelf || items[12].image.texture != null);

        // A swipe up: the first row leaves the view and unloads, the fifth comes in and loads.
        game.Do("scroll Rows 1000", "wait 0.1");
        Assert.False(items[0].item.activeSelf || items[0].image.texture != null);
        // Slot 13 now shows shot 13, while slot 14 has no shot and stays empty; scrolling back
        // reloads shot 1.
        Assert.Equal(13, items[12].image.texture.width);
        Assert.False(items[13].item.activeSelf || items[13].image.texture != null);
        game.Do("scroll Rows -1000", "wait 0.1");
        Assert.Equal(1, items[0].image.texture.width);

        // Clicking item 2 opens the share screen on shot 2; saving twice still writes one file to
        // BuildBear, and sharing passes the shot's temp path to the device.
        game.Do("call 2 OnClick", "wait 0.1");
        Assert.Equal(2, game.Get<ShareCardScreen>("SharePopup").image.texture.width);
        game.Do("call SharePopup Save", "call SharePopup Save", "call SharePopup Share", "call SharePopup Close", "wait 0.1");
        Assert.Single(Directory.GetFiles(Path.Combine(game.Folder, "BuildBear")));
        Assert.True(images.IsSavedToCameraRoll("2"));
        Assert.Contains("Device: share " + images.TempPath("2") + "\n", game.Output);
        Assert.False(game.Active("SharePopup"));
        game.Do("call GalleryPopup Close", "wait 0.1");
        Assert.Contains("Analytics: GalleryClose", game.Output);
        Assert.False(game.Active("GalleryPopup"));
        // Closing the gallery unloads the textures of its slots.
        Assert.Null(items[0].image.texture);

        // Past 21 shots the oldest slots are replaced in turn.
        for (int i = 14; i <= 23; i++)
        {
            images.CreateScreenshot();
        }
        // After 23 shots, temp slot 1 holds shot 22 and slot 2 holds shot 23, while slot 3 still
        // holds shot 3.
        Assert.Equal(new[] { images.ScreenshotPath(22), images.ScreenshotPath(23), images.ScreenshotPath(3) }, new[] { "1", "2", "3" }.Select(images.TempPath));
    }

    [Fact]
    public void AnEmptyGalleryShowsOneEmptyRow()
    {
        using var game = new GameRun();
        game.Do("wait 3", "call GameController GalleryClick", "wait 0.1");
        // With no shots the gallery still shows one row, with no items in it.
        Assert.True(game.Active("Row1"));
        Assert.False(game.Active("Row2") || game.Active("Item"));
    }
}
