/*
 * Shows two text panels, first filled from bundled TextAssets and then replaced by text downloaded
 * from two URLs, one after the other. Start hides the banner ad and starts the coroutine, which
 * calls GameController.Instance.Lock(true) until both downloads finish or time out and then
 * Lock(false). CloseButton restores the banner and destroys the popup's GameObject.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TermsPopup : MonoBehaviour
{
    public string url1;
    public string url2;

    public TextAsset defaultText1;
    public TextAsset defaultText2;

    public TextMeshProUGUI content1;
    public TextMeshProUGUI content2;
    public ScrollRect rect;
    public RectTransform scrollView;
    public RectTransform privacyText;
    public RectTransform contentHolder;

    /// <summary>
    /// Scales the side insets with screen aspect: at 0.75 the inset is 150, and at 9:16 (0.5625) it
    /// is 112.5. The privacy text sits 8 units further in.
    /// </summary>
    private void Awake()
    {
        float r = Camera.main.aspect;
        float baseRatio = 0.75f;
        float baseInset = 150;
        float multiplier = r / baseRatio;
        float inset = baseInset * multiplier;

        var offset = scrollView.offsetMax;
        offset.x = -inset;
        scrollView.offsetMax = offset;

        offset = scrollView.offsetMin;
        offset.x = inset;
        scrollView.offsetMin = offset;

        offset = privacyText.offsetMin;
        offset.x = inset + 8;
        privacyText.offsetMin = offset;
    }


    private void Start()
    {
        AdsController.Instance.DisableBanner();
        StartCoroutine(LoadText());
    }

    IEnumerator LoadText()
    {
        GameController.Instance.Lock(true);

        content1.text = defaultText1.text;
        content2.text = defaultText2.text;

        // The timeout counts frame time, so about 5 seconds of game time; on timeout or error the
        // bundled text stays.
        float timer = 0;
        float timeOut = 5;
        bool failed = false;
        WWW w = new WWW(url1);
        while (!w.isDone)
        {
            if (timer > timeOut)
            {
                failed = true;
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        if (failed || w.error != null)
        {
            w.Dispose();
        }
        else
        {
            content1.text = w.text;
            w.Dispose();
        }
        timer = 0;
        timeOut = 5;
        failed = false;
        w = new WWW(url2);
        while (!w.isDone)
        {
            if (timer > timeOut)
            {
                failed = true;
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        if (failed || w.error != null)
        {
            w.Dispose();
        }
        else
        {
            content2.text = w.text;
            w.Dispose();
        }


        // Rebuilds the layout at once so the scroll content fits the new text heights.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentHolder);

        GameController.Instance.Lock(false);
    }

    public void CloseButton()
    {
        AdsController.Instance.EnableBanner();
        Destroy(gameObject);
    }
}
