/*
 * Builds each popup as a full-screen 1080×1920 root that carries its component and children, and
 * registers it under Popups/<name>. Register runs from the Engine.MakeAsset callback in
 * Assets.Register, after the bear and face prefabs are made. Each popup's fields are filled in the
 * init passed to Popup, which runs right after the component is added. The privacy and terms
 * popups share one builder that points both texts at addresses under LegalTextsUrl and also gives
 * them bundled default texts.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup prefabs, Popups/&lt;Popup name&gt;, that PopupController opens.
/// </summary>
public static class Popups
{
    /// <summary>The setting that points the legal texts' addresses at a server; this machine by default.</summary>
    public static string LegalTextsUrl
    {
        // Reads the LEGAL_TEXTS_URL environment variable on every access and uses a local address
        // when it is unset; the value is used as a prefix, so a value without a trailing slash
        // runs straight into the file name.
        get { return Environment.GetEnvironmentVariable("LEGAL_TEXTS_URL") ?? "http://localhost:8080/"; }
    }

    public static void Register()
    {
        Popup<PermissonPopup>("Permission", p => p.text = Make.Text("Text", p.transform));
        Popup<RewardPopup>("Reward", p =>
        {
            p.watchButton = Make.Ui("WatchButton", p.transform);
            p.message = Make.Text("Message", p.transform);
        });
        Popup<ShopScreen>("Shop", p => p.list = Make.Text("Products", p.transform));
        Popup<ShareCardScreen>("Share", p => p.image = Make.Raw("Card", p.transform, true, 540, 960));
        // The sound toggle sends UpdateSound with no key; both caption toggles send UpdateCaptions
        // and differ only in their key.
        Popup<SettingsController>("Settings", p => p.toggles = new[]
        {
            Toggle(p.transform, "SoundToggle", true, "UpdateSound", null),
            Toggle(p.transform, "CaptionsToggle", false, "UpdateCaptions", "TextCaptions"),
            Toggle(p.transform, "LargeCaptionsToggle", false, "UpdateCaptions", "EnlargeFonts"),
        });
        Popup<Gallery>("Gallery", p =>
        {
            // The scroll view's content: the rows move with it.
            var rows = Make.Ui("Rows", p.transform).transform;
            // Seven rows of three items, 500 units apart from y 600 down to -2400, with items at x
            // -360, 0 and 360; item i of row r is named 3r + i, so the names run from 1 to 21.
            p.holders = Enumerable.Range(0, 7).Select(row =>
            {
                var holder = Make.Ui("Row" + (row + 1), rows, true, 0, 600 - row * 500, 1080, 500);
                Make.Add<AspectRatioFitter>(holder);
                return Make.Add<GalleryHolder>(holder, h => h.items = Enumerable.Range(1, 3).Select(i =>
                    Make.Add<GalleryItem>(Make.Ui((row * 3 + i).ToString(), holder.transform, true, -360 + (i - 1) * 360, 0, 340, 500), g =>
                    {
                        g.image = Make.Raw("Shot", g.transform, true, 340, 500);
                        g.item = Make.Ui("Item", g.transform, false);
                        g.logo = Make.Image("Logo", g.item.transform);
                    })).ToList());
            }).ToList();
        });
        Popup<AgePopup>("Age", p =>
        {
            p.animator = Make.Add<Animator>(p.gameObject);
            // Ending an edit calls SubmitAge on the popup, which is named by target and method
            // name.
            p.input = Make.Add<InputField>(Make.Ui("YearInput", p.transform), i =>
            {
                i.textComponent = Make.Text("Label", i.transform);
                i.onEndEditTarget = p;
                i.onEndEditMethod = "SubmitAge";
            });
        });
        Legal("Privacy", "privacy");
        Legal("Terms", "terms");
    }

    private static T Popup<T>(string name, Action<T> init) where T : Component
    {
        var root = Make.Ui(name + "Popup", null, true, 0, 0, 1080, 1920);
        var popup = Make.Add(root, init);
        Resources.Register("Popups/" + name, root);
        return popup;
    }

    /// <summary>
    /// Builds a toggle with a background image and a knob; the sound flag also sets its default, so
    /// the sound toggle starts on and the caption toggles start off.
    /// </summary>
    private static ToggleBehaviour Toggle(Transform parent, string name, bool sound, string message, string key)
    {
        var go = Make.Ui(name, parent);
        return Make.Add<ToggleBehaviour>(go, t =>
        {
            t.sound = sound;
            t.message = message;
            t.key = key;
            t.defaultValue = sound;
            t.bg = Make.Image("Background", go.transform);
            t.circle = Make.Ui("Knob", go.transform).transform;
        });
    }

    /// <summary>A legal text popup: two bundled texts, each also fetched from its address.</summary>
    private static void Legal(string name, string file)
    {
        Popup<TermsPopup>(name, p =>
        {
            // Each address is the base followed by the file, the part number and .txt, so the
            // privacy popup's addresses end in privacy1.txt and privacy2.txt.
            p.url1 = LegalTextsUrl + file + "1.txt";
            p.url2 = LegalTextsUrl + file + "2.txt";
            p.defaultText1 = new TextAsset("The bundled " + name.ToLower() + " text, part 1.");
            p.defaultText2 = new TextAsset("The bundled " + name.ToLower() + " text, part 2.");
            p.scrollView = (RectTransform)Make.Ui("ScrollView", p.transform).transform;
            p.rect = Make.Add<ScrollRect>(p.scrollView.gameObject);
            p.contentHolder = (RectTransform)Make.Ui("Content", p.scrollView).transform;
            p.content1 = Make.Add<TextMeshProUGUI>(Make.Ui("Text1", p.contentHolder));
            p.content2 = Make.Add<TextMeshProUGUI>(Make.Ui("Text2", p.contentHolder));
            // privacyText is the transform of the second text, the same object as content2.
            p.privacyText = (RectTransform)p.content2.transform;
        });
    }
}
