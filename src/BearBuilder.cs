/*
 * Runs a step-by-step bear-building game. Each drop is routed through ItemDragged and updates the
 * shared bear. The bear handler is passed the next bar-setup method. That method slides the
 * current bar out and the next one in while filling its slots. The bars run through bodies,
 * colors, faces, ears, paws, legs, heart, food, accessories and cards, with bars[i] hidden and
 * bars[i + 1] shown at each step. Slot contents rotate between calls through indices stored under
 * PlayerPrefsExt keys. One skip button advances the food, accessory and card stages. The photo and
 * card captures are saved through ImageManager, each followed by a timed ribbon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;


public class BearBuilder : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and gives static access to this builder.
    /// </summary>
    public static BearBuilder Instance;
    /// <summary>
    /// Each row is a set of indices into bearBodiesId. GetItemsNew takes the row stored under
    /// "BodyId" and returns the bodies at its indices, so row 0 yields bearBodiesId[0], [5] and
    /// [4]. Every index must be below bearBodiesId.Length, and a row must have at least as many
    /// entries as there are bearSlots.
    /// </summary>
    public List<List<int>> bodyArray = new List<List<int>>()
    {
        new List<int>(){0,5,4},
        new List<int>(){5,1,3},
        new List<int>(){2,0,5},
        new List<int>(){3,5,0},
        new List<int>(){5,4,1},
        new List<int>(){2,5,3},
        new List<int>(){3,0,5},
        new List<int>(){2,5,4},
        new List<int>(){5,1,0},
        new List<int>(){4,5,3}
    };
    /// <summary>
    /// Works the same way as bodyArray, but for facesId under the "Faces" key; row 1 yields
    /// facesId[0], [1] and [3].
    /// </summary>
    public List<List<int>> faceArray = new List<List<int>>()
    {
        new List<int>(){5,0,4},
        new List<int>(){0,1,3},
        new List<int>(){2,5,0},
        new List<int>(){3,0,5},
        new List<int>(){0,4,1},
        new List<int>(){2,0,3},
        new List<int>(){3,5,0},
        new List<int>(){2,0,4},
        new List<int>(){0,1,5},
        new List<int>(){4,0,3}
    };
    /// <summary>
    /// Rows of six indices into colors, used one row per call under the "Colors" key. After row 16
    /// the stored index reaches 17, which is past the last row, so the next call starts again at
    /// row 0.
    /// </summary>
    public List<List<int>> colorArray = new List<List<int>>()
    {
        new List<int>() {10,1,7,8,3,5},
        new List<int>() {2,6,9,8,10,1},
        new List<int>() {10,8,7,2,3,1},
        new List<int>() {9,4,3,10,0,1},
        new List<int>() {8,11,3,10,0,9},
        new List<int>() {4,11,8,5,10,3},
        new List<int>() {2,9,6,8,11,4},
        new List<int>() {2,0,10,6,3,9},
        new List<int>() {10,8,3,11,9,0},
        new List<int>() {4,6,1,9,5,11},
        new List<int>() {9,10,4,11,0,8},
        new List<int>() {3,8,1,10,11,6},
        new List<int>() {2,0,7,3,9,4},
        new List<int>() {8,5,10,2,6,11},
        new List<int>() {9,8,11,5,10,0},
        new List<int>() {8,10,5,9,2,4},
        new List<int>() {10,2,7,4,8,11}
    };
    public ParticleSystem colorSetEffect;
    public ParticleSystem heartSetEffect;
    public GameObject blueBar;
    /// <summary>
    /// Stage bars in order. TurnBar(i) hides bars[i] and shows bars[i + 1], and indices up to 9 are
    /// used, so the array needs at least ten entries.
    /// </summary>
    public GameObject[] bars;
    public GameObject greenRounding;
    public GameObject skipFoodButton, photoButton, photoConfirmButton, photoRetakeButton;

    [Header("Assets")]
    public string[] bearBodiesId;
    public BodyColor[] colors;
    public string[] facesId;
    public string[] patternsId;
    public string[] pawsId;
    public string[] foodIds;
    public string[] cardBgsIds;
    public string[] cardSlogansIds;
    public string[] cardItemsIds;

    [Header("Bar slots")]

    public GameObject[] bearSlots;
    public GameObject bearBodyPrefab;
    public GameObject[] colorSlots;
    public GameObject colorPrefab;
    public GameObject[] faceSlots, earSlots, legsSlots;
    public GameObject patternPrefab;
    public GameObject[] foodSlots;
    public GameObject foodPrefab;
    public GameObject accPrefab;
    public GameObject[] accSlots;
    public GameObject cardBgPrefab, cardPrefab;
    public GameObject[] cardSlots;

    public CameraImage cameraImage;
    public RawImage capturedShot;
    public RectTransform capturedShotMask;
    public GameObject frame;
    public Image cardBg;
    public GameObject cardAccPrefab;
    public Transform cardsSlot, cardsSlotTop;
    public GameObject shareButton;
    public GameObject finalScreen;

    public GameObject savingRibbon;
    public GameObject savingRibbon2;
    public AccessoryController accessoryController;
    public ShotCamera shotCamera;
    public GameObject bearSwitch;
    public CleanFilter cleanFilter;

    /// <summary>
    /// The bear created in OnBearSelected. Every later drop handler works on it, so those handlers
    /// must run only after a body has been chosen.
    /// </summary>
    private BearBehaviour _bear;
    /// <summary>
    /// Ear pattern id kept from OnEarsSelected so that SetupBarLegs can put it first in the legs
    /// bar.
    /// </summary>
    private string _selectedEars;
    private bool _nextBlocked = false;
    /// <summary>
    /// Counts accessory drops; the placement sound plays on every third one.
    /// </summary>
    private int _accSetSound = 0;
    /// <summary>
    /// Image made by shotCamera in SaveScreenshot, written to the camera roll by SavingRibbon one
    /// second later.
    /// </summary>
    private Texture2D _tempTexture;
    /// <summary>
    /// Set once the photo has been saved; from then on SkipFood takes the card-capture branch.
    /// </summary>
    private bool _firstSave = false;
    /// <summary>
    /// Handle of the running BearPhotoLoop, so that ConfirmPhoto can stop it.
    /// </summary>
    private Coroutine _photoLoop;

    void Awake()
    {
        // SetupBarBears runs here, so the body bar is shown and filled before the first frame.
        Instance = this;
        SetupBarBears();
    }

    public void ShowFinishScreen()
    {
        cardBg.gameObject.SetActive(false);
        finalScreen.SetActive(true);
        frame.SetActive(false);
        capturedShotMask.gameObject.SetActive(false);
        cardsSlot.gameObject.SetActive(false);
        cardsSlotTop.gameObject.SetActive(false);
        _bear.gameObject.SetActive(false);
        AnalyticsController.Instance.PageOpened(GamePage.EndPage);
        // Destroying the bear and then calling Resources.UnloadUnusedAssets lets Unity release
        // assets loaded through Resources.Load that are no longer referenced.
        Destroy(BearBehaviour.Instance.gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void OnBearSelected(string id)
    {
        greenRounding.SetActive(false);
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.BodyDrop, new Dictionary<string, object>() { { "bear_id", id } });
        SoundController.Instance.Play("BodyPlaced");
        // The prefab path is built from the id, so a body id X loads Bears/BearX. The color bar is
        // not opened here; SetupBarColors is passed to Init instead.
        _bear = Instantiate(Resources.Load<GameObject>("Bears/Bear" + id)).GetComponent<BearBehaviour>();
        _bear.Init(SetupBarColors);
        SoundController.Instance.SetVoiceover();
    }

    public void OnColorSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.ColorDrop, new Dictionary<string, object>() { { "color_id", id } });
        SoundController.Instance.Play("Color");
        // The id must match a BodyColor id, and the first match is used. SetupBarFaces is passed
        // along as the next step.
        _bear.UpdateColor(colors.Where(cc => cc.id == id).ToList()[0], SetupBarFaces);
        colorSetEffect.gameObject.SetActive(true);
        AdsController.Instance.RequestRewarded(null);

    }

    public void ShowHeartEffect()
    {
        heartSetEffect.gameObject.SetActive(true);
    }

    public void OnFaceSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.MouthDrop, new Dictionary<string, object>() { { "mouth_id", id } });
        // The face is loaded from BearFaces, while the bar itself shows prefabs from Faces with
        // the same name.
        _bear.AddFace(Resources.Load<GameObject>("BearFaces/" + id), SetupBarEars);
        SoundController.Instance.PlayMouth();
    }

    public void OnEarsSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.EarDrop, new Dictionary<string, object>() { { "ear_id", id } });
        _selectedEars = id;
        // The full-size sprite comes from Patterns, while the bar shows the PatternsSmall sprite
        // of the same name.
        _bear.UpdateEars(Resources.Load<Sprite>("Patterns/" + id), SetupBarHands);
        AdsController.Instance.RequestInterstitial(InterstitialPlace.AfterHeart);
    }

    public void OnHandSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.PawDrop, new Dictionary<string, object>() { { "paw_id", id } });
        // Unlike the other handlers, this one parses the id as a number and uses it as an index
        // into pawsId. int.Parse throws on a non-numeric id.
        _bear.UpdateHand(Resources.Load<Sprite>("Paws/" + pawsId[int.Parse(id)]), SetupBarLegs);
        SoundController.Instance.Play("Paw");
    }

    public void OnLegsSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.LegDrop, new Dictionary<string, object>() { { "leg_id", id } });
        _bear.UpdateLegs(Resources.Load<Sprite>("Patterns/" + id), SetupBarHeart);
        SoundController.Instance.Play("Legs");
    }

    public void OnHeartSelected()
    {
        // HeartSet is given ShowSkipFood, which opens the food bar and shows the skip button.
        _bear.HeartSet(ShowSkipFood);
    }

    public void OnFoodSelected(string id)
    {
        AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.FoodDrop, new Dictionary<string, object>() { { "food_id", id } });
        // A food drop opens no new bar; leaving the food stage goes through SkipFood.
        _bear.Food();
    }

    public void ShowSkipFood()
    {
        // Hides the heart bar and shows bars[7], the bar SkipFood checks to detect the food stage.
        TurnBar(6);
        // Four foods come from the "Food" rotation, so foodSlots must hold no more than four. Each
        // object is named after its sprite, so GetNewFood can tell which foods are on display.
        var foods = GetItems(foodIds, 4, "Food");
        for (int i = 0; i < foodSlots.Length; i++)
        {
            GameObject go = Instantiate(foodPrefab, foodSlots[i].transform);
            var sprite = Resources.Load<Sprite>("Food/" + foods[i]);
            go.GetComponent<Image>().sprite = sprite;
            go.name = sprite.name;
        }
        skipFoodButton.SetActive(true);
        AnalyticsController.Instance.PageOpened(GamePage.Feed);
    }

    public void SkipFood()
    {
        // One button serves three stages, chosen by which bar is active. From food (bars[7]) it
        // moves to accessories. From accessories (bars[8]) it moves to the photo through an
        // interstitial. Once _firstSave is set, it captures the card.
        if (bars[7] != null && bars[7].activeSelf)
        {
            // Presses are ignored while the legs, heart or food bar is still moving, so a bar is
            // never turned mid-slide.
            if (bars[5] != null && bars[5].GetComponent<BarAnimator>().Moving ||
            bars[6] != null && bars[6].GetComponent<BarAnimator>().Moving ||
            bars[7].GetComponent<BarAnimator>().Moving) return;
            TurnBar(7);
            SetupBarAcc();
            accessoryController.gameObject.SetActive(true);
            AnalyticsController.Instance.Send(AnalyticsEventType.FeedForward, null);
        }
        else if (bars[8] != null && bars[8].activeSelf)
        {
            // Stops repeated presses from asking for the interstitial again while the ad flow is
            // under way.
            if (_nextBlocked) return;
            _nextBlocked = true;
            AnalyticsController.Instance.Send(AnalyticsEventType.AccForward, null);
            AdsController.Instance.ShowInterstitial(OnAdsFinishAcc, OnAdsStartAcc);
        }
        else if (_firstSave)
        {
            AnalyticsController.Instance.Send(AnalyticsEventType.CardForward, null);
            AdsController.Instance.RequestInterstitial(InterstitialPlace.AfterSecret);
            bars[9].SetActive(false);
            blueBar.SetActive(false);
            skipFoodButton.SetActive(false);
            StartCoroutine(MakeShot());
        }
    }

    /// <summary>
    /// Switches the screen from the accessory stage to the photo stage. The camera starts here only
    /// when permission is already granted; otherwise OnAdsFinishAcc starts it.
    /// </summary>
    private void OnAdsStartAcc()
    {
        BearBehaviour.Instance.CleanAccColliders();
        skipFoodButton.SetActive(false);
        photoButton.SetActive(true);
        blueBar.SetActive(false);
        if (bars[8] != null)
        {
            bars[8].SetActive(false);
        }
        accessoryController.gameObject.SetActive(false);
        bearSwitch.SetActive(true);
        AccessoryDataController.Instance.HideLamps();
        AnalyticsController.Instance.PageOpened(GamePage.Photo);
        if (CameraImage.HasPermissions)
        {
            cameraImage.enabled = true;
            cameraImage.Init();
        }
    }

    /// <summary>
    /// Starts the two-second countdown in BearPhotoLoop and keeps its handle so ConfirmPhoto can
    /// stop it.
    /// </summary>
    private void OnAdsFinishAcc()
    {
        if (!CameraImage.HasPermissions)
        {
            cameraImage.enabled = true;
            cameraImage.Init();
        }

        SoundController.Instance.PlayTakeSelfie();
        _photoLoop = StartCoroutine(BearPhotoLoop());
    }

    IEnumerator BearPhotoLoop()
    {
        // Only frames in which the bear's animation is not paused are counted, so paused time does
        // not count toward the two seconds; after that the bear's Photo runs.
        var t = 0f;
        while (t < 2f)
        {
            if (!BearBehaviour.Instance.Animation.Paused)
            {
                t += Time.deltaTime;
            }
            yield return null;
        }
        _bear.Photo();
    }

    void BearPhoto()
    {
        _bear.Photo();
    }

    /// <summary>
    /// Picks a food that is not currently shown in any food slot. It starts from the stored index
    /// and moves forward, wrapping to 0 at the end. Example: with five foods A to E, slots showing
    /// A to D and a stored index of 1, B, C and D are busy, so E is returned and 4 is stored. The
    /// chosen index itself is stored, not the one after it. The loop ends only on an id not on
    /// display, so foodIds must hold more ids than there are food slots.
    /// </summary>
    public string GetNewFood()
    {
        var busyFoods = new List<string>();
        for (int i = 0; i < foodSlots.Length; i++)
        {
            busyFoods.Add(foodSlots[i].transform.GetChild(0).GetComponent<Image>().sprite.name);
        }

        int foodIndex = PlayerPrefsExt.GetInt("Food");
        if (foodIndex < 0 || foodIndex >= foodIds.Length)
        {
            foodIndex = 0;
        }
        while (busyFoods.Contains(foodIds[foodIndex]))
        {
            foodIndex++;
            if (foodIndex >= foodIds.Length)
            {
                foodIndex = 0;
            }
        }
        PlayerPrefsExt.SetInt("Food", foodIndex);
        return foodIds[foodIndex];
    }

    /// <summary>
    /// Type "1" is backgrounds, "2" slogans, and anything else items. It returns the entry at the
    /// stored index (0 when that is past the end of the list) and saves the next one, wrapping to 0
    /// at the end of the list.
    /// </summary>
    public string GetNewCard(string type)
    {
        string[] list;
        string key;
        if (type == "1")
        {
            list = cardBgsIds;
            key = "CardBgs";
        }
        else if (type == "2")
        {
            list = cardSlogansIds;
            key = "CardSlogans";
        }
        else
        {
            list = cardItemsIds;
            key = "CardItems";
        }
        int index = PlayerPrefsExt.GetInt(key);
        if (index >= list.Length)
        {
            index = 0;
        }
        // Example: with three entries and a stored 2, it returns list[2] and stores 0 for the next
        // call.
        var newIndex = index + 1;
        if (newIndex >= list.Length)
        {
            newIndex = 0;
        }
        PlayerPrefsExt.SetInt(key, newIndex);
        return list[index];
    }

    public void OnAccessorySelected(string id, Vector3 pos)
    {
        _accSetSound++;
        if (_accSetSound == 3)
        {
            SoundController.Instance.PlayAccSet();
            _accSetSound = 0;
        }
        _bear.SetAcc(id, pos);
    }

    public void OnCardSelected(string id, Vector3 pos)
    {
        // The first character of the id selects the card kind, matching the CardsBar/<type>
        // folders that SetupBarCards loads from.
        var type = id[0].ToString();
        
        if (type == "1")
        {
            AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.CardBackDrop, new Dictionary<string, object>() { { "card_id", id } });
            cardBg.sprite = Resources.Load<Sprite>("CardsBgs/" + id);
            cardBg.gameObject.SetActive(true);
        }
        else
        {
            // Stickers and slogans dropped off screen are discarded; a background applies wherever
            // it lands.
            if (CardAcc.OutOfScreen(pos)) return;
            if (type == "3")
            {
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.CardStickerDrop, new Dictionary<string, object>() { { "card_sticker_id", id } });
            }
            else
            {
                AnalyticsController.Instance.LevelCompleted(AnalyticsEventType.CardSloganDrop, new Dictionary<string, object>() { { "card_slogan_id", id } });
            }
            var go = Instantiate(cardAccPrefab, cardsSlot);
            var blueBarY = blueBar.transform.position.y - 110f;
            if (pos.y + 150f > blueBarY)
            {
                pos.y = blueBarY - 150f;
            }
            go.transform.position = pos;
            var spr = Resources.Load<Sprite>("CardsBar/" + type + "/" + id);
            go.GetComponent<Image>().sprite = spr;
            // The item is then pushed back inside a band that extends half the screen width minus
            // 150 to each side. Example: a screen width of 1080 gives a band of 390 each side; a
            // 200-wide item at x 350 reaches 450, so it shifts left by 60 to x 290.
            float screenXThresh = GameController.ScreenWidth / 2f - 150f;
            var width = go.GetComponent<RectTransform>().sizeDelta.x;
            float leftX = pos.x - width / 2f;
            float rightX = pos.x + width / 2f;
            if (leftX < -screenXThresh)
            {
                go.transform.position += new Vector3(-screenXThresh - leftX, 0f);
            }
            if (rightX > screenXThresh)
            {
                go.transform.position -= new Vector3(rightX - screenXThresh, 0f);
            }
        }

    }

    /// <summary>
    /// Fills each of the three accessory slots with one new sprite, for kinds "1", "2" and "3", and
    /// names each object after its sprite.
    /// </summary>
    public void SetupBarAcc()
    {
        AdsController.Instance.RequestInterstitial(InterstitialPlace.AfterAccessories);
        var newAcc = AccessoryDataController.Instance.GetNewAcc("1");
        GameObject go = Instantiate(accPrefab, accSlots[0].transform);
        go.GetComponent<Image>().sprite = newAcc;
        go.name = newAcc.name;

        newAcc = AccessoryDataController.Instance.GetNewAcc("2");
        go = Instantiate(accPrefab, accSlots[1].transform);
        go.GetComponent<Image>().sprite = newAcc;
        go.name = newAcc.name;

        newAcc = AccessoryDataController.Instance.GetNewAcc("3");
        go = Instantiate(accPrefab, accSlots[2].transform);
        go.GetComponent<Image>().sprite = newAcc;
        go.name = newAcc.name;
    }

    /// <summary>
    /// Fills the three card slots with one background, one slogan and one sticker from the
    /// GetNewCard rotations. Only the background uses cardBgPrefab.
    /// </summary>
    public void SetupBarCards()
    {
        string bg = GetNewCard("1");
        GameObject go = Instantiate(cardBgPrefab, cardSlots[0].transform);
        var spr = Resources.Load<Sprite>("CardsBar/1/" + bg);
        go.GetComponent<Image>().sprite = spr;
        go.name = spr.name;

        string slogan = GetNewCard("2");
        go = Instantiate(cardPrefab, cardSlots[1].transform);
        spr = Resources.Load<Sprite>("CardsBar/2/" + slogan);
        go.GetComponent<Image>().sprite = spr;
        go.name = spr.name;

        string item = GetNewCard("3");
        go = Instantiate(cardPrefab, cardSlots[2].transform);
        spr = Resources.Load<Sprite>("CardsBar/3/" + item);
        go.GetComponent<Image>().sprite = spr;
        go.name = spr.name;

        AnalyticsController.Instance.PageOpened(GamePage.MakeACard);
    }

    public void SetupBarBears()
    {
        bars[0].SetActive(true);
        // Takes one row of bodyArray per call under "BodyId" and names each slot object after its
        // body id.
        var bodies = GetItemsNew(bearBodiesId, bodyArray, "BodyId");
        for (int i = 0; i < bearSlots.Length; i++)
        {
            GameObject go = Instantiate(bearBodyPrefab, bearSlots[i].transform);
            go.GetComponent<Image>().sprite = Resources.Load<Sprite>("SmallBears/" + bodies[i]);
            go.name = bodies[i];
        }
        AnalyticsController.Instance.PageOpened(GamePage.BuildBody);
    }

    public void SetupBarColors()
    {
        TurnBar(0);
        // colorSlots must not outnumber the six entries in a colorArray row. Each slot tints its
        // first child with the color's smallCircle and is named with the color id that
        // OnColorSelected looks up.
        var bearColors = GetItemsNew(colors, colorArray, "Colors");
        for (int i = 0; i < colorSlots.Length; i++)
        {
            GameObject go = Instantiate(colorPrefab, colorSlots[i].transform);
            go.transform.GetChild(0).GetComponent<Image>().color = bearColors[i].smallCircle;
            go.name = bearColors[i].id;
        }
        AnalyticsController.Instance.PageOpened(GamePage.BuildColor);
    }

    public void SetupBarFaces()
    {
        TurnBar(1);
        var faces = GetItemsNew(facesId, faceArray, "Faces");
        for (int i = 0; i < faceSlots.Length; i++)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Faces/" + faces[i]), faceSlots[i].transform);
            go.name = faces[i];
        }
        AnalyticsController.Instance.PageOpened(GamePage.BuildMouth);
    }

    public void SetupBarEars()
    {
        TurnBar(2);
        // Six patterns come from the "Ears" rotation, shown as small sprites.
        var patterns = GetItems(patternsId, 6, "Ears");
        for (int i = 0; i < earSlots.Length; i++)
        {
            GameObject go = Instantiate(patternPrefab, earSlots[i].transform);
            var spr = Resources.Load<Sprite>("PatternsSmall/" + patterns[i]);
            go.transform.GetChild(0).GetComponent<Image>().sprite = spr;
            go.name = spr.name;
        }
        AnalyticsController.Instance.PageOpened(GamePage.BuildEars);
    }

    /// <summary>
    /// Only the bar is turned here; the paw bar's slots are not filled in this method.
    /// </summary>
    public void SetupBarHands()
    {
        TurnBar(3);
        AnalyticsController.Instance.PageOpened(GamePage.BuildPaw);
    }

    public void SetupBarLegs()
    {
        TurnBar(4);
        // The legs bar starts with the chosen ear pattern, followed by five more from the "Legs"
        // rotation; that pattern is skipped if the rotation reaches it.
        var patterns = GetItems(patternsId, 6, "Legs", _selectedEars);
        for (int i = 0; i < legsSlots.Length; i++)
        {
            GameObject go = Instantiate(patternPrefab, legsSlots[i].transform);
            var spr = Resources.Load<Sprite>("PatternsSmall/" + patterns[i]);
            go.transform.GetChild(0).GetComponent<Image>().sprite = spr;
            go.name = spr.name;
        }
        AnalyticsController.Instance.PageOpened(GamePage.BuildLegs);
    }

    public void SetupBarHeart()
    {
        TurnBar(5);
        AnalyticsController.Instance.PageOpened(GamePage.Heart);
    }

    public void SetupBarAccessories()
    {
        TurnBar(7);
        AnalyticsController.Instance.PageOpened(GamePage.Acc);
    }

    /// <summary>
    /// Routes a drop by its type string to the matching handler.
    /// </summary>
    public void ItemDragged(string type, string id, Vector3 pos)
    {
        if (type == "Bear")
        {
            OnBearSelected(id);
        }
        else if (type == "Color")
        {
            OnColorSelected(id);
        }
        else if (type == "Face")
        {
            OnFaceSelected(id);
        }
        else if (type == "Ear")
        {
            OnEarsSelected(id);
        }
        else if (type == "Hand")
        {
            OnHandSelected(id);
        }
        else if (type == "Legs")
        {
            OnLegsSelected(id);
        }
        else if (type == "Heart")
        {
            OnHeartSelected();
        }
        else if (type == "Food")
        {
            OnFoodSelected(id);
        }
        else if (type == "Acc")
        {
            OnAccessorySelected(id, pos);
        }
        else if (type == "Card")
        {
            OnCardSelected(id, pos);
        }

        // Every type other than Food, Acc and Card turns GameController's blocker on, including a
        // type matched by no branch above; food, accessory and card drops leave it as it is.
        if (type != "Food" && type != "Acc" && type != "Card")
            GameController.Instance.TurnBlocker(true);
    }

    /// <summary>
    /// Takes amount items in a row starting at the index stored under key, wrapping to 0, and
    /// stores where it stopped. With putFirst, the item whose ToString equals it comes first and is
    /// skipped once in the run. Example: ten items a to j, putFirst "c" and a stored 1 give c, b,
    /// d, e, f, g and store 7. The stored index may equal all.Length; it wraps on the next call.
    /// </summary>
    private List<T> GetItems<T>(T[] all, int amount, string key, string putFirst = null)
    {
        var list = new List<T>();
        int from = PlayerPrefsExt.GetInt(key, 0);
        var removed = default(T);
        if (putFirst != null)
        {
            foreach (var p in all)
            {
                if (p.ToString() == putFirst)
                {
                    removed = p;
                    break;
                }
            }
            list.Add(removed);
            amount -= 1;
        }
        for (int i = 0; i < amount; i++)
        {
            if (from >= all.Length) from = 0;
            if (putFirst != null && all[from].ToString() == removed.ToString())
            {
                from += 1;
            }
            if (from >= all.Length) from = 0;
            list.Add(all[from]);
            from += 1;
        }
        PlayerPrefsExt.SetInt(key, from);
        return list;
    }

    /// <summary>
    /// Returns the items at the indices in the order row stored under key, then stores the next row
    /// number. A stored value past the last row starts again at row 0. Example: for faceArray, row
    /// 2 gives facesId[2], [5] and [0] and stores 3.
    /// </summary>
    private List<T> GetItemsNew<T>(T[] all, List<List<int>> order, string key)
    {
        var list = new List<T>();
        int from = PlayerPrefsExt.GetInt(key);
        if (from >= order.Count) from = 0;
        for (int i = 0; i < order[from].Count; i++)
        {
            list.Add(all[order[from][i]]);
        }
        from += 1;
        PlayerPrefsExt.SetInt(key, from);
        return list;
    }

    private void TurnBar(int i)
    {
        // i must be below bars.Length - 1, because bar i + 1 is shown next.
        bars[i].GetComponent<BarAnimator>().Hide();
        bars[i + 1].GetComponent<BarAnimator>().Show();
    }

    /// <summary>
    /// Freezes the live camera, the bear and the sounds, and swaps the shutter button for the
    /// confirm and retake buttons; RetakePhoto undoes each of these.
    /// </summary>
    public void MakePhoto()
    {
        cameraImage.Turn(false);
        photoButton.SetActive(false);
        photoConfirmButton.SetActive(true);
        photoRetakeButton.SetActive(true);
        BearBehaviour.Instance.Pause(true, false);
        SoundController.Instance.Pause(true);
        SoundController.Instance.Play("TakePhoto");
        AnalyticsController.Instance.Send(AnalyticsEventType.PhotoTake, null);
    }

    public void RetakePhoto()
    {
        cameraImage.Turn(true);
        photoButton.SetActive(true);
        photoConfirmButton.SetActive(false);
        photoRetakeButton.SetActive(false);
        BearBehaviour.Instance.Pause(false, false);
        SoundController.Instance.Pause(false);
        SoundController.Instance.Play("Button");
        AnalyticsController.Instance.Send(AnalyticsEventType.PhotoRetake, null);
    }

    public void ConfirmPhoto()
    {
        // Ends the photo countdown and runs SaveScreenshot as a coroutine, because the capture
        // needs to wait for frames.
        StopCoroutine(_photoLoop);
        bearSwitch.SetActive(false);
        AnalyticsController.Instance.Send(AnalyticsEventType.PhotoApprove, null);
        StartCoroutine(SaveScreenshot());
    }

    public IEnumerator SaveScreenshot()
    {
        // Lets one frame pass before the capture starts.
        yield return null;
        ImageManager.Instance.CreateScreenshot();
        GameController.Instance.sideBar.SetActive(false) ;
        photoConfirmButton.SetActive(false);
        photoRetakeButton.SetActive(false);
        // Captions are hidden for the capture, and their earlier visibility is restored
        // afterwards.
        bool captions = CaptionController.Instance.LabelObject.activeSelf;
        CaptionController.Instance.LabelObject.SetActive(false);
        // cleanFilter is on only across WaitForEndOfFrame, when the finished frame is drawn; its
        // texture is read afterwards.
        cleanFilter.Turn(true);
        yield return new WaitForEndOfFrame();
        cleanFilter.Turn(false);
        var filteredImage = cleanFilter.GetTexture();
        SaveToGallery(filteredImage);

        // A second image made by shotCamera from the filtered shot is kept for SavingRibbon to
        // write to the camera roll.
        _tempTexture = shotCamera.Image(filteredImage);

        CaptionController.Instance.LabelObject.SetActive(captions);
        BearBehaviour.Instance.Pause(false, true);
        // Moves the bear to the origin and then 10000 units to the right, out of view.
        // SavingRibbon(true) later moves it back by the same 10000.
        BearBehaviour.Instance.transform.position = Vector3.zero;
        BearBehaviour.Instance.transform.position += new Vector3(10000f, 0f);
        cameraImage.Disable();
        capturedShotMask.gameObject.SetActive(true);
        capturedShot.texture = filteredImage;
        frame.SetActive(true);
        // The shot is sized to the preview height and the camera aspect. The mask keeps that
        // width, with height equal to width divided by 0.776. Example: a preview height of 1920
        // and an aspect of 0.5625 give a 1080 by 1920 shot inside a mask of 1080 by about 1392.
        float frameAspect = 0.776f;
        float maskWidth = cameraImage.preview.rectTransform.sizeDelta.y * Camera.main.aspect;
        float maskHeight = maskWidth / frameAspect;
        float height = cameraImage.preview.rectTransform.sizeDelta.y;
        float width = height * Camera.main.aspect;
        capturedShot.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        capturedShot.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        capturedShotMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maskHeight);
        capturedShotMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maskWidth);
        capturedShotMask.GetComponent<ScreenshotAnimation>().Move(maskWidth, maskHeight, width, height);
        SoundController.Instance.Play("PhotoSlide");
        // GameObject.Find searches the scene by name, so an object named BearCamera with a Camera
        // must be active at this point.
        GameObject.Find("BearCamera").GetComponent<Camera>().depth = 4f;



        // The card stage follows immediately: the side bar, blue bar, card bar and card slots come
        // back, the toys are cleared and new cards are dealt.
        GameController.Instance.sideBar.SetActive(true);

        blueBar.SetActive(true);
        bars[9].SetActive(true);
        cardsSlot.gameObject.SetActive(true);
        cardsSlotTop.gameObject.SetActive(true);
        BearBehaviour.Instance.CleanToys();
        SetupBarCards();
        // Starts the delayed save of the kept image; the bear is restored after the ribbon.
        ShowSavingRibbon(true);



        cameraImage.enabled = false;

    }

    /// <summary>
    /// Captures the finished card the same way as the photo, hiding the side bar only for that
    /// frame, then shows the second ribbon.
    /// </summary>
    private IEnumerator MakeShot()
    {
        GameController.Instance.sideBar.SetActive(false);
        cleanFilter.Turn(true);
        yield return new WaitForEndOfFrame();
        cleanFilter.Turn(false);
        var filteredImage = cleanFilter.GetTexture();
        SaveToGallery(filteredImage);
        ShowSavingRibbon(false);

        GameController.Instance.sideBar.SetActive(true);
    }

    void SaveToGallery(Texture2D texture)
    {
        ImageManager.Instance.SaveToGallery(texture);
    }

    void SaveToCameraRoll(Texture2D texture)
    {
        ImageManager.Instance.SaveToCameraRoll(texture);
    }

    public void ShowSavingRibbon(bool v = false)
    {
        StartCoroutine(SavingRibbon(v));
    }

    /// <summary>
    /// Waits one second, shows a ribbon for another second, then continues. With v true (the
    /// photo), the kept image is first written to the camera roll. The bear then returns from its
    /// 10000 offset, and SecretAfterPhoto runs with a callback that brings back the skip button.
    /// _firstSave is set, so the next skip captures the card. With v false (the card), the second
    /// ribbon is used and SecretAfterCard follows.
    /// </summary>
    IEnumerator SavingRibbon(bool v)
    {
        yield return new WaitForSeconds(1f);
        if (v)
        {
            SaveToCameraRoll(_tempTexture);
        }
        if (v)
        {
            savingRibbon.SetActive(true);
        }
        else
        {
            savingRibbon2.SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        if (v)
        {
            savingRibbon.SetActive(false);
        }
        else
        {
            savingRibbon2.SetActive(false);
        }

        if (!v)
        {
            _bear.SecretAfterCard();
        }
        if (v)
        {
            BearBehaviour.Instance.transform.position -= new Vector3(10000f, 0f);
            Action onComplete = () => 
            {
                skipFoodButton.SetActive(true);
            };
            _bear.SecretAfterPhoto(onComplete);
            _firstSave = true;
        }
    }
}
