/*
 * Shows a timed caption in either the large or the small label, chosen by the EnlargeFonts
 * preference. The caption appears only when the TextCaptions preference is on. Show writes the
 * text to both labels and arms a countdown. Update runs that countdown only while the chosen
 * label's parent is active, and hides the caption at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptionController : MonoBehaviour {
    public Text largeText;
    public Text smallText;
    private int _count = 0;
    
    private static CaptionController _instance;
    private float _t;
    
    public static CaptionController Instance {
        get {
            if (_instance == null) {
                // Requires an object named GameController that carries this component.
                _instance = GameObject.Find("GameController").GetComponent<CaptionController>();
            }
            return _instance;
        }
    }

    public bool CaptionsOn {
        get { return PlayerPrefsExt.GetInt("TextCaptions") == 1; }
    }

    public bool EnlargeFonts {
        get { return PlayerPrefsExt.GetInt("EnlargeFonts") == 1; }
    }

    public Text Label {
        get { return EnlargeFonts ? largeText : smallText; }
    }

    public GameObject LabelObject {
        get { return Label.transform.parent.gameObject;}
    }

    public void UpdateState() {
        if (Label != null) {
            // Both parents are turned off first, so after a preference change only the currently
            // chosen label can be active.
            largeText.transform.parent.gameObject.SetActive(false);
            smallText.transform.parent.gameObject.SetActive(false);
            LabelObject.SetActive(CaptionsOn && _count > 0);
        }
    }

    public void Show(string text, float duration) {
        _count++;
        // One second is added to the requested time; for example, a duration of 3 hides after
        // about 4 seconds of visibility.
        _t = duration + 1;
        largeText.text = text;
        smallText.text = text;
        LabelObject.SetActive(CaptionsOn);
    }

    public void Hide() {
        // The label shows only the latest caption, so none stays pending once it is hidden.
        _count = 0;
        LabelObject.SetActive(false);
    }

    void Update() {
        if (Label != null) {
            if (Label.transform.parent.gameObject.activeSelf) {
                _t -= Time.deltaTime;
                if (_t <= 0) {
                    Hide();
                }
            }
        }
    }
}
