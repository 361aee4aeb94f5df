/*
 * Defines the analytics event and page names and a scene singleton that turns each event into a
 * log line. Callers reach it through Instance, which Awake sets, so Instance is null until that
 * object has awoken. Send builds the line, LevelCompleted only forwards its arguments to Send, and
 * PageOpened logs the page by itself, without the braces of a parameter list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AnalyticsEventType {
    PawOpen, PawClose, BodyDrop, ColorDrop, MouthDrop, EarDrop, PawDrop, LegDrop, FoodDrop,
    FeedForward, AccForward, CardForward, CardBackDrop, CardStickerDrop, CardSloganDrop,
    PhotoTake, PhotoRetake, PhotoApprove, GalleryClose,
    FairyAccButton, RainbowAccButton, SportsAccButton, ShowAllAccButton, VideoButton, FreeAccButton,
    Design_Screen_SPORT_item_selected, Design_Screen_FAIRYTALE_item_selected,
    Design_Screen_RAINBOW_item_selected, Design_Screen_XMAS_item_selected
}

public enum GamePage {
    Opening, BuildBody, BuildColor, BuildMouth, BuildEars, BuildPaw, BuildLegs, Heart, Feed, Acc,
    Photo, MakeACard, EndPage, Gallery
}

/// <summary>
/// The game names no analytics service, so every event is written to the log as one line.
/// </summary>
public class AnalyticsController : MonoBehaviour {
    public static AnalyticsController Instance;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Logs e.g. "Analytics: BodyDrop {bear_id: 3}".
    /// </summary>
    public void Send(AnalyticsEventType type, Dictionary<string, object> parameters = null) {
        // Null parameters give empty braces. Each pair prints as key, colon and the value's text,
        // in the dictionary's enumeration order, so two pairs give "{a: 1, b: x}" and a null value
        // prints nothing after its colon.
        string s = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value));
        Debug.Log("Analytics: " + type + " {" + s + "}");
    }

    public void LevelCompleted(AnalyticsEventType type, Dictionary<string, object> parameters) {
        Send(type, parameters);
    }

    public void PageOpened(GamePage page) {
        Debug.Log("Analytics: PageOpened " + page);
    }
}
