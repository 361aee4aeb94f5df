/*
 * Checks the settings popup, captions, the age gate with the legal texts, saved progress, focus
 * pauses and the test camera by driving a GameRun with commands and reading component state.
 * Toggles and Caption turn visible UI into short strings, so one assertion compares a whole state.
 * Serve starts a local HTTP server whose address reaches the game through LEGAL_TEXTS_URL, so one
 * test chooses which legal text parts load, fail or hang. Several tests quit and start the same
 * run to check what a restart keeps.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Reaches the face step: play, drop bear 2, colour 3, then face 1, whose line the caption
    /// tests read.
    /// </summary>
    private static readonly string[] ToFace = { "call GameController PlayClick", "wait 1", "drag Bear#2 0 0", "wait 3", "drag Color#3 0 0", "wait 2", "drag Face#1 0 0" };

    /// <summary>The three toggles as shown: "on" (knob at +27, blue), "off" (knob at -27, grey).</summary>
    private static string Toggles(GameRun game)
    {
        return string.Join(" ", new[] { "SoundToggle", "CaptionsToggle", "LargeCaptionsToggle" }.Select(n =>
        {
            var t = game.Get<ToggleBehaviour>(n);
            float x = t.circle.localPosition.x, grey = 137f / 255;
            // Position and colour must both match, so a knob mid-move or an off colour yields ?
            // and fails the whole string.
            return x == 27 && t.bg.color == new Color(0, 86f / 255, 162f / 255) ? "on"
                : x == -27 && t.bg.color == new Color(grey, grey, grey) ? "off" : "?";
        }));
    }

    /// <summary>The caption labels shown: "small", "large" or "", with the text.</summary>
    private static string Caption(GameRun game)
    {
        var c = game.Get<CaptionController>("GameController");
        // Visibility is read from each label's parent, and the two parts are concatenated, so two
        // visible labels would give one joined string.
        return (c.smallText.transform.parent.gameObject.activeSelf ? "small " + c.smallText.text : "")
            + (c.largeText.transform.parent.gameObject.activeSelf ? "large " + c.largeText.text : "");
    }

    [Fact]
    public void TogglesShowFlipAndKeepTheSettings()
    {
        using var game = new GameRun();
        game.Do("wait 3", "call GameController SettingsClick");
        Assert.Equal("on off off", Toggles(game));
        game.Do("call SoundToggle OnClick", "call CaptionsToggle OnClick", "call LargeCaptionsToggle OnClick");
        Assert.Equal("off on on", Toggles(game));
        game.Take();
        // With sound off ButtonSound logs nothing; after a quit and start the toggles still read
        // off on on and the button stays silent, and ResetToDefault brings back on off off and the
        // button sound.
        game.Do("call GameController ButtonSound");
        game.Quit();
        game.Start();
        game.Do("wait 3", "call GameController SettingsClick", "call GameController ButtonSound");
        Assert.Equal("off on on", Toggles(game));
        Assert.DoesNotContain("Sound:", game.Take());
        game.Do("call SettingsPopup ResetToDefault", "call GameController ButtonSound");
        Assert.Equal("on off off", Toggles(game));
        Assert.Contains("Sound: Button", game.Output);
    }

    [Fact]
    public void ACaptionShowsInTheChosenLabelForTheLineAndASecond()
    {
        using var game = new GameRun();
        game.Do("call GameController SettingsClick", "call CaptionsToggle OnClick", "call LargeCaptionsToggle OnClick", "call SettingsPopup Close");
        game.Do(ToFace);
        // With large captions the line shows at once in the large label, still shows at 2.9 s and
        // is gone by 3.1 s.
        Assert.Equal("large What a lovely smile!", Caption(game));
        game.Do("wait 2.9");
        Assert.Equal("large What a lovely smile!", Caption(game));
        game.Do("wait 0.2");
        Assert.Equal("", Caption(game));
    }

    [Fact]
    public void CaptionsOffShowNoneUntilTurnedOnDuringTheLine()
    {
        using var game = new GameRun();
        game.Do(ToFace);
        game.Do("wait 1");
        // Turning captions on mid-line shows the current line right away in the small label, large
        // captions being off.
        Assert.Equal("", Caption(game));
        game.Do("call GameController SettingsClick", "call CaptionsToggle OnClick");
        Assert.Equal("small What a lovely smile!", Caption(game));
    }

    /// <summary>Serves the files ("Fetched " + name) on a free local port, leaves hang unanswered, answers 404 to the rest.</summary>
    private static HttpListener Serve(out string url, string hang, params string[] files)
    {
        // Binding port 0 lets the OS pick a free port; the probe is stopped so HttpListener can
        // take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Requests are handled one at a time on a background task; any name but the hang file gets
        // a body of Fetched plus the name, with status 200 only for listed files.
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                var c = server.GetContext();
                var file = c.Request.Url.AbsolutePath.Trim('/');
                // Continuing skips Close, so that response stays open and the game's fetch never
                // completes while the server runs.
                if (file == hang) continue;
                c.Response.StatusCode = files.Contains(file) ? 200 : 404;
                c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("Fetched " + file));
                c.Response.Close();
            }
        });
        return server;
    }

    [Fact]
    public void TheGateOpensTheLinkAndTheLegalTextsWithTheirFetchedTexts()
    {
        // privacy2.txt hangs, privacy1.txt and terms2.txt are served, and any other file gets 404.
        using var server = Serve(out var url, "privacy2.txt", "privacy1.txt", "terms2.txt");
        var setting = Environment.GetEnvironmentVariable("LEGAL_TEXTS_URL");
        // The variable is set only around construction and then restored, so the run is built with
        // the local address and the process setting goes back for other tests.
        Environment.SetEnvironmentVariable("LEGAL_TEXTS_URL", url);
        var game = new GameRun();
        Environment.SetEnvironmentVariable("LEGAL_TEXTS_URL", setting);
        using (game)
        {
            // An adult year passes the gate, opens the powered-by link and closes the popup.
            game.Do("wait 3", "call GameController PoweredByClick", "type YearInput 1990", "call AgePopup Play");
            Assert.Contains("OpenURL: http://poweredby.example", game.Output);
            Assert.False(game.Active("AgePopup"));
            game.Do("call GameController PlayClick", "wait 2");
            Assert.Contains("Ads: banner shown", game.Take());
            // Waits pass in real time here so the server's replies can arrive during them; finally
            // turns it off even if an assertion fails.
            Host.RealTime = true;
            try
            {
                game.Do("call GameController PrivacyPolicy", "type YearInput 1990", "call AgePopup Play");
                // Both bundled parts show at first, with loading locked and the banner hidden.
                Assert.Equal("The bundled privacy text, part 1. The bundled privacy text, part 2.", Texts(game, "PrivacyPopup"));
                Assert.True(game.Active("LoadingLocker"));
                Assert.Contains("Ads: banner hidden", game.Output);
                game.Do("wait 3");
                // By 3 s part 1 is fetched while part 2 hangs and keeps its bundled text; by 7 s
                // the locker is gone with part 2 still bundled.
                Assert.Equal("Fetched privacy1.txt The bundled privacy text, part 2.", Texts(game, "PrivacyPopup"));
                Assert.True(game.Active("LoadingLocker"));
                game.Do("wait 4");
                Assert.Equal("Fetched privacy1.txt The bundled privacy text, part 2.", Texts(game, "PrivacyPopup"));
                Assert.False(game.Active("LoadingLocker"));
                game.Take();
                game.Do("call PrivacyPopup CloseButton");
                Assert.Contains("Ads: banner shown", game.Output);
                Assert.False(game.Active("PrivacyPopup"));
                game.Do("call GameController TermsOfUse", "type YearInput 1990", "call AgePopup Play");
                // terms1.txt gets 404 so part 1 keeps its bundled text, while part 2 is replaced
                // within 2 s and the locker is already gone.
                Assert.Equal("The bundled terms text, part 1. The bundled terms text, part 2.", Texts(game, "TermsPopup"));
                game.Do("wait 2");
                Assert.Equal("The bundled terms text, part 1. Fetched terms2.txt", Texts(game, "TermsPopup"));
                Assert.False(game.Active("LoadingLocker"));
            }
            finally { Host.RealTime = false; }
        }
    }

    private static string Texts(GameRun game, string popup)
    {
        var p = game.Get<TermsPopup>(popup);
        return p.content1.text + " " + p.content2.text;
    }

    [Fact]
    public void TheGateTakesAYearAfter1900AtLeast18YearsBack()
    {
        using var game = new GameRun();
        game.ExpectedErrors = 1;
        int year = DateTime.UtcNow.Year;
        // Rejected: empty, a year only 17 years back, 1900 itself, two digits and a non-number;
        // each plays the Error state and closes the gate without opening the policy.
        foreach (var typed in new[] { "", (year - 17).ToString(), "1900", "99", "19x0" })
        {
            game.Do("call GameController PrivacyPolicy");
            var animator = game.Get<Animator>("AgePopup");
            game.Do("type YearInput " + typed, "call AgePopup Play");
            Assert.Equal("Error", animator.State);
            Assert.False(game.Active("AgePopup"));
            Assert.False(game.Active("PrivacyPopup"));
        }
        // 1901 and exactly 18 years back both pass, each opening the link once.
        foreach (var typed in new[] { "1901", (year - 18).ToString() })
            game.Do("call GameController PoweredByClick", "type YearInput " + typed, "call AgePopup Play");
        // Splitting on OpenURL gives one more piece than there are matches, so this counts two
        // links.
        Assert.Equal(2, game.Output.Split("OpenURL").Length - 1);
    }

    private static string Bears()
    {
        // Reads the sprite name of each slot's first child, giving the offered bears in slot
        // order.
        return string.Join(" ", BearBuilder.Instance.bearSlots.Select(s => s.transform.GetChild(0).GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void ASecondStartSeesTheSavedProgress()
    {
        using var game = new GameRun();
        game.Do("wait 3", "call GameController PlayClick");
        // The first session offers bears 1 6 5 and the second, with session id 2, offers 6 2 4.
        Assert.Equal("1 6 5", Bears());
        game.Quit();
        game.Start();
        Assert.Equal(2, GameController.Instance.SessionId);
        game.Do("wait 3", "call GameController PlayClick");
        Assert.Equal("6 2 4", Bears());
        // Skip(1) drops the text before the first match, so Single means the notification
        // permission was asked exactly once, and still once after a third start.
        Assert.Single(game.Output.Split("Device: notification permission asked").Skip(1));
        game.Quit();
        game.Start();
        Assert.Equal(3, GameController.Instance.SessionId);
        Assert.Single(game.Output.Split("Device: notification permission asked").Skip(1));
    }

    [Fact]
    public void PrefsWithoutTheDataTableStartClean()
    {
        using var game = new GameRun();
        game.Do("wait 3", "call GameController SettingsClick", "call SoundToggle OnClick", "call GameController PlayClick");
        game.Quit();
        // With the Data key removed, the next start is session 1 with default toggles and the
        // first-session bears, although sound had been turned off and play reached.
        PlayerPrefs.DeleteKey("Data");
        PlayerPrefs.Save();
        game.Start();
        game.Do("wait 3", "call GameController SettingsClick");
        Assert.Equal(1, GameController.Instance.SessionId);
        Assert.Equal("on off off", Toggles(game));
        game.Do("call GameController PlayClick");
        Assert.Equal("1 6 5", Bears());
    }

    [Fact]
    public void TheMouthFollowsTheLineAndFocusPausesTheBear()
    {
        using var game = new GameRun();
        game.Do(ToFace);
        var bear = BearBehaviour.Instance;
        var mouth = bear.mouthController.face.mouth;
        // The mouth opens between 0.1 s and 0.3 s into the line.
        game.Do("wait 0.1");
        Assert.False(mouth.activeSelf);
        game.Do("wait 0.2");
        Assert.True(mouth.activeSelf);
        // Losing focus closes the mouth and holds the clip frame; regaining it reopens the mouth
        // and resumes within one frame of the held one.
        game.Do("focus false");
        var frame = bear.clip.currentFrameNumber;
        game.Do("wait 0.2");
        Assert.False(mouth.activeSelf);
        Assert.Equal(frame, bear.clip.currentFrameNumber);
        game.Do("focus true");
        Assert.True(mouth.activeSelf);
        Assert.InRange(bear.clip.currentFrameNumber, frame, frame + 1);
        // 0.15 s later the clip is 4 to 6 frames on with the mouth closed; it opens again by 0.45
        // s and is closed after a further 0.8 s.
        game.Do("wait 0.15");
        Assert.False(mouth.activeSelf);
        Assert.InRange(bear.clip.currentFrameNumber, frame + 4, frame + 6);
        game.Do("wait 0.3");
        Assert.True(mouth.activeSelf);
        game.Do("wait 0.8");
        Assert.False(mouth.activeSelf);
        // At 60 fps a frame lasts 1000 / 60, about 16.7 ms.
        Assert.Equal("16.7 ms (60 fps)", game.Get<Text>("FpsLabel").text);
        // A pause while the bear stands still: the next line (life, after the heart) moves the mouth.
        game.Do("wait 1.5", "focus false", "focus true", "drag Ear#2 0 0", "wait 3", "drag Hand#2 0 0", "wait 2", "drag Legs#1 0 0", "wait 2", "drag Heart 0 0", "wait 10");
        Assert.True(mouth.activeSelf);
    }

    [Fact]
    public void TheBearResumesOnlyWhenThePhotoAndFocusPausesEnd()
    {
        using var game = new GameRun();
        game.ToAccessories().Do("call BearBuilder SkipFood", "wait 3.5");
        var clip = BearBehaviour.Instance.clip;
        // Each order leaves one pause, photo or focus, after three steps, so the frame holds for
        // 0.2 s; the fourth step lifts the last pause and 0.2 s then moves the clip 5 to 7 frames.
        foreach (var s in new[] { new[] { "call BearBuilder MakePhoto", "focus false", "call BearBuilder RetakePhoto", "focus true" },
            new[] { "focus false", "call BearBuilder MakePhoto", "focus true", "call BearBuilder RetakePhoto" } })
        {
            game.Do(s[0], s[1], s[2]);
            var frame = clip.currentFrameNumber;
            game.Do("wait 0.2");
            Assert.Equal(frame, clip.currentFrameNumber);
            game.Do(s[3], "wait 0.2");
            Assert.InRange(clip.currentFrameNumber, frame + 5, frame + 7);
        }
    }

    [Fact]
    public void TestCamStartsTheFrontCameraOnlyWithPermission()
    {
        using var game = new GameRun();
        var preview = game.Do("call GameController PlayClick", "wait 2").Get<RawImage>("TestCamPreview");
        Device.DeviceServices.CameraPermission = false;
        game.Take();
        // With permission refused the asks log False and leave the preview without a texture.
        game.Do("call TestCam Ask", "call TestCam Ask2", "wait 1");
        Assert.Equal("False", game.Take().Trim());
        Assert.Null(preview.texture);
        Device.DeviceServices.CameraPermission = true;
        // With permission they log True and start the front camera at 1280x720, whose texture
        // reaches the preview within 0.1 s.
        game.Do("call TestCam Ask", "call TestCam Ask2");
        Assert.Equal("True\nNatCam: front camera started 1280x720 (AutoFocus, Max, preview MediumResolution, photo MediumResolution)", game.Output.Trim());
        game.Do("wait 0.1");
        Assert.Equal(1280, preview.texture.width);
    }
}
