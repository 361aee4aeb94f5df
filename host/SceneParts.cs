/*
 * Builds the objects both scenes share and returns the GameController for the scene to fill in.
 * The GameController object gets the analytics, purchase, notification, shot camera, caption, fps,
 * popup and sound components. Separate objects hold the ads, the pointer, the background, and a
 * canvas with the side bar, blockers, captions and popup parent. Sound is one AudioSource for the
 * effects plus, for each of two voices, one child object per voice line that carries its clip,
 * lip-sync data and caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects both scenes hold: cameras, the GameController object with the game's services, the
/// ads object, the pointer and the UI frame (side bar, blockers, captions, popups).
/// </summary>
public static class SceneParts
{
    /// <summary>
    /// Names of the effect clips; each becomes a one-second clip in BuildSounds.
    /// </summary>
    private static readonly string[] Effects = { "AccessoryPlaced", "BodyPlaced", "BothEar", "Button", "Color", "HeartEffect",
        "HeartPlaced", "LeftEar", "Legs", "OpeningRoll", "Paw", "PhotoSlide", "Reward", "RightEar", "Slider", "TakePhoto" };

    /// <summary>Voice line name, caption and length in seconds.</summary>
    private static readonly (string name, string caption, float length)[] Lines =
    {
        ("Mouth", "What a lovely smile!", 2), ("Food", "Thank you for the treat!", 2), ("MMM", "Mmm!", 1),
        ("TakeSelfie", "Let's take a selfie!", 2), ("LetsMake", "Let's make a card!", 2),
        ("Secret", "Can I tell you a secret? I love you!", 3), ("AccSet", "I look great!", 2),
        ("Life1", "Hello! I'm alive!", 3), ("Life2", "Hooray, a heart!", 3),
        ("Snowflake_falls_sound_effect__Bear_blows", "Look, snowflakes!", 3),
        ("Photo1", "Cheese!", 2), ("Photo2", "Smile!", 2), ("Photo3", "Say hello!", 2),
    };

    /// <summary>Builds the common objects and returns the GameController to be filled by the scene.</summary>
    public static GameController Build()
    {
        var gcGo = Make.Go("GameController");
        Make.Add<AnalyticsController>(gcGo);
        Make.Add<PurchaseController>(gcGo);
        Make.Add<NotificationController>(gcGo);
        var gc = Make.Add<GameController>(gcGo);
        BuildAds();
        Make.Add<MouseBehaviour>(Make.Go("Mouse"));
        var canvas = Make.Ui("Canvas", null, true, 0, 0, 1080, 1920).transform;
        gc.bg = Make.Add<BackgroundBehaviour>(Make.Go("Background")).gameObject;
        // The menu background is the same object as the main background.
        gc.bgMenu = gc.bg;
        var sideBar = Make.Ui("SideBar", canvas, true, 440, 860);
        Make.Ui("SideBarPanel", sideBar.transform, false);
        gc.sideBar = sideBar;
        gc.shotCamera = Make.Add<ShotCamera>(gcGo);
        // The blocker is an active plain object; while it can be found by name, the host's drag
        // command refuses the touch.
        gc.blocker = Make.Go("Blocker");
        gc.uiBlocker = Make.Ui("UIBlocker", canvas);
        gc.loadingLocker = Make.Ui("LoadingLocker", canvas, false);
        var captions = Make.Add<CaptionController>(gcGo);
        captions.largeText = Make.Text("Text", Make.Ui("LargeCaption", canvas, false, 0, -600).transform);
        captions.smallText = Make.Text("Text", Make.Ui("SmallCaption", canvas, false, 0, -650).transform);
        Make.Add<FpsLabel>(gcGo, f => f.label = Make.Text("FpsLabel", canvas));
        Make.Add<PopupController>(gcGo, p => p.parent = Make.Ui("Popups", canvas).transform);
        BuildSounds(gcGo);
        return gc;
    }

    private static void BuildSounds(GameObject gcGo)
    {
        var voices = Make.Go("Voices", gcGo.transform).transform;
        Make.Add<SoundController>(gcGo, s =>
        {
            s.effects = Make.Add<AudioSource>(gcGo);
            s.clips = Effects.Select(e => new AudioClip(e, 1f)).ToArray();
            s.voices = new[] { "JM1", "CN1" }.Select(v =>
            {
                // Each voice builds all thirteen lines as children named line_voice, such as
                // Mouth_JM1 and Mouth_CN1, keyed by line name for the fields below; ToDictionary
                // would throw if two lines shared a name.
                var line = Lines.ToDictionary(l => l.name, l => VoiceLine(voices, l.name + "_" + v, l.caption, l.length));
                // The life list holds Life1, Life2 and the snowflake line, in that order.
                return new Voice
                {
                    mouth = line["Mouth"], food = line["Food"], mmm = line["MMM"], takeSelfie = line["TakeSelfie"],
                    letsMake = line["LetsMake"], secret = line["Secret"], accSet = line["AccSet"],
                    life = new[] { line["Life1"], line["Life2"], line["Snowflake_falls_sound_effect__Bear_blows"] },
                    photosession = new[] { line["Photo1"], line["Photo2"], line["Photo3"] },
                };
            }).ToArray();
        });
    }

    /// <summary>A voice line: its source, lip sync and caption.</summary>
    private static AudioSource VoiceLine(Transform parent, string clip, string caption, float length)
    {
        var go = Make.Go(clip, parent);
        // Lip-sync intervals scale with the line's length: a two-second line gets (0.2, 0.6) and
        // (0.9, 1.7).
        Make.Add<VoiceOver>(go, v => v.data = new List<Vector2> { new Vector2(0.1f * length, 0.3f * length), new Vector2(0.45f * length, 0.85f * length) });
        Make.Add<CaptionItem>(go, c => c.text = caption);
        return Make.Add<AudioSource>(go, a => a.clip = new AudioClip(clip, length));
    }

    /// <summary>
    /// Builds per-platform ids from the kind: Id("banner") gives ios-banner and ios-test-banner for
    /// iOS, and android-banner and android-test-banner for Android.
    /// </summary>
    private static PlatformAdId Id(string kind)
    {
        return new PlatformAdId
        {
            ios = new AdId { prod = "ios-" + kind, test = "ios-test-" + kind },
            android = new AdId { prod = "android-" + kind, test = "android-test-" + kind },
        };
    }

    private static void BuildAds()
    {
        var go = Make.Go("Ads");
        Make.Add<AdsController>(go, a =>
        {
            // Test mode is on, and the test device list is empty.
            a.test = true;
            a.appId = Id("app");
            a.bannerId = Id("banner");
            a.rewardedId = Id("rewarded");
            // Makes one interstitial entry for each InterstitialPlace value, with an id built from
            // the place's name.
            a.interstitialIds = Enum.GetValues(typeof(InterstitialPlace)).Cast<InterstitialPlace>()
                .Select(p => new InterstitialAdItem { place = p, id = Id("interstitial-" + p) }).ToList();
            a.testDevices = new List<string>();
            // The three ad components sit on the Ads object, next to AdsController.
            a.interstitial = Make.Add<AdsInterstitial>(go);
            a.banner = Make.Add<AdsBanner>(go);
            a.rewarded = Make.Add<AdsRewarded>(go);
        });
    }
}
