/*
 * Drives one bear through a fixed build sequence: body colour, face, ears, hand, legs, heart. Each
 * step plays one AnimationBehaviour on the shared clip, and when it finishes, runs the caller's
 * callback and lights the highlight for the next step. Play keeps a single current animation by
 * stopping the previous one, which fires its pending finish callback and hides it. After the
 * heart, a random life animation and its sound both report to a counter, and the second report
 * continues the flow and shows an interstitial; the secret sequence uses the same two-report
 * pattern. Other methods route accessory ids and slot names to BearBody and choose feed and photo
 * animations in rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GAF.Core;
using UnityEngine;

public class BearBehaviour : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; AnimationBehaviour reaches mouthController through it.
    /// </summary>
    public static BearBehaviour Instance;

    public BearBody bearBody;
    public GameObject faceRoot;

    [Header("Highlights")]
    public GameObject bodyHighlight;
    public GameObject heartHighlight;
    public GameObject[] earsHighlight;
    public GameObject handHighlight;
    public GameObject[] legsHighlight;

    [Header("Animations")]
    public GAFMovieClip clip;

    public AnimationBehaviour[] intro;
    public AnimationBehaviour color;
    public AnimationBehaviour face;
    public AnimationBehaviour[] ears;
    public AnimationBehaviour wave;
    public AnimationBehaviour wave2;
    public AnimationBehaviour legs;
    public AnimationBehaviour heart;

    public AnimationBehaviour[] life;
    public AnimationBehaviour[] food;
    public AnimationBehaviour[] photo;

    public AnimationBehaviour[] secret;
    public MouthController mouthController;

    private AnimationBehaviour _currentAnimation;
    private int _id;
    /// <summary>
    /// Counts reports from the life animation and the life sound; only the second one acts.
    /// </summary>
    private Action _adsAfterLifeAction;
    private int _adsAfterLife;

    private bool _posChanged;
    private int _secretCountAds;

    public AnimationBehaviour Animation
    {
        get { return _currentAnimation; }
    }

    void Awake()
    {
        Instance = this;
        SetColor(new BodyColor());
        // Removing "(Clone)" lets name[4], read here and in BearBody, see the prefab's own name.
        name = name.Replace("(Clone)", string.Empty);
    }

    /// <summary>
    /// Needs a prior Play so that _currentAnimation is set.
    /// </summary>
    public void Pause(bool pause, bool force = false)
    {
        if (pause)
        {
            _currentAnimation.ForcedPause();
        }
        else
        {
            _currentAnimation.ForcedUnpause(force);
        }
    }

    public void Init(Action callback)
    {
        Action onFinish = () =>
                          {
                              callback();
                              TurnOnBodyHighlight();
                          };
        Play(intro[UnityEngine.Random.Range(0, intro.Length)], onFinish);
    }

    private void TurnOnBodyHighlight()
    {
        bodyHighlight.SetActive(true);
    }

    private void TurnOnEarsHighlight()
    {
        earsHighlight[0].SetActive(true);
        earsHighlight[1].SetActive(true);
    }

    private void TurnOnHandHighlight()
    {
        handHighlight.SetActive(true);
    }

    void TurnOnLegsHighlight()
    {
        legsHighlight[0].SetActive(true);
        legsHighlight[1].SetActive(true);
    }

    private void SetColor(BodyColor color)
    {
        bearBody.SetColor(color);
    }

    public void UpdateColor(BodyColor color, Action callback)
    {
        bodyHighlight.SetActive(false);
        // callback is passed in the onFinish position; the new colour is applied just after the
        // animation starts.
        Play(this.color, callback);
        SetColor(color);
    }

    public void AddFace(GameObject face, Action callback)
    {
        Action onFinish = () =>
                          {
                              callback();
                              TurnOnEarsHighlight();
                          };
        Play(this.face, onFinish);
        var f = Instantiate(face, faceRoot.transform).GetComponent<BearFace>();
        // Reads the fifth character of the name as a digit and makes it zero-based; for example,
        // '3' gives face index 2.
        f.Setup(int.Parse(name[4].ToString()) - 1);
        mouthController.face = f.GetComponent<FaceBehaviour>();
    }

    public void UpdateEars(Sprite s, Action callback)
    {
        earsHighlight[0].SetActive(false);
        earsHighlight[1].SetActive(false);
        bearBody.SetEars(s.texture);
        Action onFinish = () =>
                          {
                              // Finishing the ears chains into the wave, so the caller's callback
                              // waits for both animations.
                              PreWave(callback);
                          };
        // The same index picks the sound in PlayEar, 0.7 seconds later: 0 left, 1 right, 2 both;
        // other values play nothing.
        var earId = UnityEngine.Random.Range(0, ears.Length);
        Play(ears[earId], onFinish);
        StartCoroutine(PlayEar(earId));
    }

    IEnumerator PlayEar(int id)
    {
        yield return new WaitForSeconds(0.7f);
        if (id == 0)
        {
            SoundController.Instance.Play("LeftEar");
        }

        if (id == 1)
        {
            SoundController.Instance.Play("RightEar");
        }

        if (id == 2)
        {
            SoundController.Instance.Play("BothEar");
        }
    }

    public void PreWave(Action callback)
    {
        Action onFinish = () =>
                          {
                              callback();
                              TurnOnHandHighlight();
                          };
        Play(wave, onFinish);
    }

    public void UpdateHand(Sprite p, Action callback)
    {
        handHighlight.SetActive(false);
        bearBody.SetLeftPaw(p.name);
        Action onFinish = () =>
                          {
                              callback();
                              TurnOnLegsHighlight();
                          };
        Play(wave2, onFinish);
    }

    public void UpdateLegs(Sprite s, Action callback)
    {
        legsHighlight[0].SetActive(false);
        legsHighlight[1].SetActive(false);
        bearBody.SetLegs(s.texture);
        Action onFinish = () =>
                          {
                              callback();
                              heartHighlight.SetActive(true);
                          };
        Play(legs, onFinish);
    }

    public void HeartSet(Action callback)
    {
        heartHighlight.SetActive(false);
        Action onFinish = () =>
                          {
                              BearBuilder.Instance.ShowHeartEffect();
                              SoundController.Instance.Play("HeartEffect");
                              StartCoroutine(PlayLife(callback));
                          };
        Play(heart, onFinish);
        SoundController.Instance.Play("HeartPlaced");
    }

    IEnumerator PlayLife(Action callback)
    {
        yield return new WaitForSeconds(2f);
        _adsAfterLifeAction = callback;
        _id = UnityEngine.Random.Range(0, life.Length);
        // First report: the animation's finish. The second report comes at the end of the
        // coroutine, after the sound's length plus its start delay.
        Play(life[_id], ShowAdsAfterLife);
        var ac = SoundController.Instance.GetLifeClip(_id);
        var delay = 1.5f;
        // These two clips start their sound after 5 seconds instead of 1.5.
        if (ac.name == "Snowflake_falls_sound_effect__Bear_blows_JM1" || ac.name == "Snowflake_falls_sound_effect__Bear_blows_CN1")
        {
            delay = 5f;
        }
        Invoke("LifeSound", delay);
        yield return new WaitForSeconds(ac.length + delay);
        ShowAdsAfterLife();
    }

    void ShowAdsAfterLife()
    {
        // Example: the animation ends at 4s and the sound wait ends at 6s, so the 6s call
        // proceeds. The counter is never reset, so any later call does nothing.
        _adsAfterLife++;
        if (_adsAfterLife == 2)
        {
            _adsAfterLifeAction();
            AdsController.Instance.ShowInterstitial();
        }
    }

    void LifeSound()
    {
        SoundController.Instance.PlayLife(_id);
    }

    public void Food()
    {
        var a = GetAnimation(food, "FoodAnim");
        Play(a);
        // The animation named "Feed2" gets the PlayMMM sound; all others get PlayFood.
        if (a.name == "Feed2")
        {
            SoundController.Instance.PlayMMM();
        }
        else
        {
            SoundController.Instance.PlayFood();
        }
    }

    public void Photo()
    {
        var a = GetAnimation(photo, "PhotoAnim");
        Play(a);
        // The sixth character of the animation name, made zero-based, picks the photo sound.
        SoundController.Instance.PlayPhotosession(int.Parse(a.name[5].ToString()) - 1);
    }

    public void SecretAfterPhoto(Action callback)
    {
        Action onFinish = () =>
        {
            // Moves the bear 10000 units left rather than hiding it; SecretAfterCard moves it back
            // when its animation starts.
            transform.position -= new Vector3(10000, 0);
            _posChanged = true;
            callback();
        };
        Play(secret[0], onFinish);
        Invoke("PlayLetsMake", 1f);
    }

    void PlayLetsMake()
    {
        SoundController.Instance.PlayLetsMake();
    }

    public void SecretAfterCard()
    {
        Action onStart = () =>
        {
            if (_posChanged)
            {
                transform.position += new Vector3(10000, 0);
            }
        };
        Action onFinish = () =>
        {
            ShowAds();
        };
        // Arguments follow Play's order: onFinish, then onStart.
        Play(secret[1], onFinish, onStart);
        Invoke("PlaySecret", 1f);
    }

    private void ShowAds()
    {
        _secretCountAds++;
        // Reset to 0 so the next secret sequence needs two new reports.
        if (_secretCountAds == 2)
        {
            _secretCountAds = 0;
            BearBuilder.Instance.ShowFinishScreen();
            AdsController.Instance.ShowInterstitial();
        }
    }

    void PlaySecret()
    {
        // Second report, once the secret clip's length has passed.
        Invoke("ShowAds", SoundController.Instance.GetSecretClipLength());
        SoundController.Instance.PlaySecret();
    }

    /// <summary>
    /// Rotates through arr with the index saved under key. It returns the saved index and stores
    /// the next one, wrapping to 0. Example: length 3 and saved 2 returns arr[2] and stores 0.
    /// </summary>
    public AnimationBehaviour GetAnimation(AnimationBehaviour[] arr, string key)
    {
        var curId = PlayerPrefsExt.GetInt(key);
        var newId = curId + 1;
        if (newId >= arr.Length)
        {
            newId = 0;
        }
        PlayerPrefsExt.SetInt(key, newId);
        return arr[curId];
    }

    /// <summary>
    /// id layout: character 0 is the slot digit and character 2 the category letter; "3_f_1" is
    /// slot 3, category "f". Other letters log nothing but are still applied.
    /// </summary>
    public void SetAcc(string id, Vector3 pos)
    {
        var slot = id[0].ToString();
        var category = id[2].ToString();
        switch (category)
        {
            case "s":
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.Design_Screen_SPORT_item_selected, new Dictionary<string, object> { { "acc_id", id } });
                break;
            case "f":
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.Design_Screen_FAIRYTALE_item_selected, new Dictionary<string, object> { { "acc_id", id } });
                break;
            case "r":
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.Design_Screen_RAINBOW_item_selected, new Dictionary<string, object> { { "acc_id", id } });
                break;
            case "x":
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.Design_Screen_XMAS_item_selected, new Dictionary<string, object> { { "acc_id", id } });
                break;
        }
        if (slot == "1")
        {
            bearBody.SetHeadAcc(id);
        }
        if (slot == "2")
        {
            bearBody.SetBodyAcc(id);
        }
        if (slot == "3")
        {
            bearBody.SetToyAcc(id, pos);
        }
    }

    public void RemoveAcc(string type)
    {
        if (type == "BodyAcc")
        {
            bearBody.CleanBodyAcc();
        }
        if (type == "HeadAcc")
        {
            bearBody.CleanHeadAcc();
        }
        if (type.Contains("ToySlot"))
        {
            // "ToySlot" has seven characters, so index 7 is the slot digit; "ToySlot2" gives 2.
            bearBody.CleanToy(int.Parse(type[7].ToString()));
        }
    }

    public void TurnAcc(string type, bool v)
    {
        if (type == "BodyAcc")
        {
            bearBody.TurnBodyAcc(v);
        }
        if (type == "HeadAcc")
        {
            bearBody.TurnHeadAcc(v);
        }
        if (type.Contains("ToySlot"))
        {
            bearBody.TurnToy(int.Parse(type[7].ToString()), v);
        }
    }

    public void CleanAccColliders()
    {
        bearBody.CleanAccColliders();
    }

    public void CleanToys()
    {
        bearBody.CleanToys();
    }

    /// <summary>
    /// Stopping the previous animation runs its finish callback if it hasn't run yet, so an
    /// interrupted step still continues its chain. The new one starts from its startFrame.
    /// </summary>
    void Play(AnimationBehaviour a, Action onFinish = null, Action onStart = null)
    {
        if (_currentAnimation != null)
        {
            _currentAnimation.Stop();
        }
        _currentAnimation = a;
        _currentAnimation.gameObject.SetActive(true);
        _currentAnimation.Play(clip, onStart, onFinish);
    }
}
