/*
 * Builds scene 1 in one pass: cameras, the shared parts from SceneParts.Build, ten hidden bars at
 * the bottom of the canvas, then the accessory, reward, camera and photo objects, and last the
 * BearBuilder, which is given references to all of them. The static _canvas is set from the side
 * bar's parent before Bar and Slots run, because both place objects under it. Each step's slots go
 * on a fixed bar index, from bodies on bar 0 to cards on bar 9. The templates BearBuilder copies
 * are made inside an Engine.MakeAsset callback.
 */
using System.Linq;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 1, the bear builder: the ten bars (body, colour, face, ears, paws, legs, heart, food,
/// accessories, card) with their slots, the photo and card objects and the accessory buttons.
/// </summary>
public static class BuilderScene
{
    /// <summary>
    /// Canvas of the scene being built; Bar reads it, so it has to be set before the bars are made.
    /// </summary>
    private static Transform _canvas;

    public static void Build()
    {
        var camera = Make.Go("Main Camera");
        camera.tag = "MainCamera";
        Make.Add<Camera>(camera);
        // The filter starts disabled, and BearBuilder is given this reference at the end of Build.
        var cleanFilter = Make.Add<CleanFilter>(camera, c => c.enabled = false);
        Make.Add<Camera>(Make.Go("BearCamera"));
        var gc = SceneParts.Build();
        // SceneParts puts the side bar directly under the canvas, so the side bar's parent is the
        // canvas.
        _canvas = gc.sideBar.transform.parent;
        var builderGo = Make.Go("BearBuilder");
        gc.builder = builderGo;
        gc.sharePopup = Make.Add<SharePopup>(Make.Ui("SharePanel", _canvas, false));
        // Creates Bar0 to Bar9, all inactive and all at the same position.
        var bars = Enumerable.Range(0, 10).Select(Bar).ToArray();
        // The accessory slots are built once here because AccessoryDataController (as DragItems)
        // and BearBuilder (as accSlots) must hold the same objects.
        var accItems = Slots(bars[8], "Acc", 3, null);
        // Ten lamps are spread across the panel: lamp i sits at x = -450 + 82i, so lamp 1 is at
        // -368 and lamp 10 at 370.
        var rewardPanel = Make.Add<RewardPanel>(Make.Ui("RewardPanel", _canvas, false, 0, 700), r =>
            r.lamps = Enumerable.Range(1, 10).Select(i => Make.Ui("Lamp" + i, r.transform, false, -450 + i * 82, 0)).ToArray());
        Make.Add<AccessoryDataController>(Make.Go("AccessoryData"), d =>
        {
            // The first three collections (Fairy, Rainbow, Sports) are the paid ones; Xmas is
            // built separately as the free one, with the same letter and count as its entry in
            // Assets.Collections.
            d.paidCollections = Assets.Collections.Take(3).Select(c => Collection(c.name, c.letter, c.count)).ToArray();
            d.freeCollection = Collection("Xmas", "x", 10);
            d.items = accItems.Select(i => i.GetComponent<DragItem>()).ToArray();
            d.rewardPanel = rewardPanel;
        });
        var accessories = Make.Ui("AccessoryController", _canvas, false);
        Make.Add<AccessoryController>(accessories, a =>
        {
            a.xmas = Resources.Load<Sprite>("Accessories/XmasButton");
            // Five buttons are stacked down at x 840, 200 units apart from y 500 to -300, and each
            // has its own hidden arrow at the same height.
            a.buttons = new[] { "RemoveAds", "Fairy", "Rainbow", "Sports", "All" }.Select((n, i) =>
            {
                var button = Make.Image(n, accessories.transform, null, true, 840, 500 - i * 200);
                return Make.Add<AccessoryButton>(button.gameObject, b => b.arrow = Make.Ui("Arrow", accessories.transform, false, 582, 500 - i * 200));
            }).ToList();
        });
        var camImage = Make.Add<CameraImage>(Make.Ui("CameraImage", _canvas), c =>
        {
            // The preview and the shot are both full-screen 1080×1920 images, and both start
            // disabled.
            c.preview = Make.Raw("Preview", c.transform, true, 1080, 1920);
            c.preview.enabled = false;
            c.shot = Make.Raw("Shot", c.transform, true, 1080, 1920);
            c.shot.enabled = false;
            c.button = Make.Ui("PermissionButton", c.transform, false);
        });
        var mask = Make.Add<ScreenshotAnimation>(Make.Ui("CapturedShotMask", _canvas, false));
        var bearSwitch = Make.Add<BearSwitcher>(Make.Ui("BearSwitch", _canvas, false, 400, -500)).gameObject;
        var testCam = Make.Add<TestCam>(Make.Go("TestCam"));
        testCam.preview = Make.Raw("TestCamPreview", testCam.transform);
        // BearBuilder is added last, so its init can be given every object made above.
        Make.Add<BearBuilder>(builderGo, b =>
        {
            b.bars = bars;
            b.colorSetEffect = Make.Add<ParticleSystem>(Make.Go("ColorSetEffect", null, false));
            b.heartSetEffect = Make.Add<ParticleSystem>(Make.Go("HeartSetEffect", null, false));
            b.blueBar = Make.Ui("BlueBar", _canvas, true, 0, 860, 1080, 200);
            b.greenRounding = Make.Ui("GreenRounding", _canvas);
            b.skipFoodButton = Make.Ui("SkipFoodButton", _canvas, false, 440, -600);
            b.photoButton = Make.Ui("PhotoButton", _canvas, false, 0, -800);
            b.photoConfirmButton = Make.Ui("PhotoConfirmButton", _canvas, false, 200, -800);
            b.photoRetakeButton = Make.Ui("PhotoRetakeButton", _canvas, false, -200, -800);
            b.bearBodiesId = Assets.Bodies;
            // Twelve colours are generated, shading from (0, 0.5, 1) for c0 to (1, 0.5, 0) for
            // c11; brightness rises and saturation falls by 0.01 a step, so c11 has brightness
            // 1.11 and saturation 0.89.
            b.colors = Enumerable.Range(0, 12).Select(i => new BodyColor
            {
                id = "c" + i, color = new Color(i / 11f, 0.5f, 1 - i / 11f), smallCircle = new Color(i / 11f, 0.5f, 1 - i / 11f),
                brightness = 1 + i / 100f, contrast = 1, saturation = 1 - i / 100f,
            }).ToArray();
            b.facesId = Assets.Faces;
            b.patternsId = Assets.Patterns;
            b.pawsId = Assets.Paws;
            b.foodIds = Assets.Foods;
            b.cardBgsIds = Assets.CardBgs;
            b.cardSlogansIds = Assets.CardSlogans;
            b.cardItemsIds = Assets.CardItems;
            b.bearSlots = Slots(bars[0], "Bear", 3, null);
            b.colorSlots = Slots(bars[1], "Color", 6, null);
            b.faceSlots = Slots(bars[2], "Face", 3, null);
            b.earSlots = Slots(bars[3], "Ear", 6, null);
            // The paw and heart slots are not stored on BearBuilder; instead, fill gives each paw
            // slot an image of Paws/<id> and the heart slot a Heart child.
            Slots(bars[4], "Hand", 3, (slot, i) => Make.Image(i.ToString(), slot, "Paws/" + Assets.Paws[i]));
            b.legsSlots = Slots(bars[5], "Legs", 6, null);
            Slots(bars[6], "Heart", 1, (slot, i) => Make.Ui("Heart", slot));
            b.foodSlots = Slots(bars[7], "Food", 4, null);
            b.accSlots = accItems;
            b.cardSlots = Slots(bars[9], "Card", 3, null);
            // The templates are created in the Engine.MakeAsset callback; the card accessory
            // template is resized from Make.Ui's default 100×100 to 200×200.
            Engine.MakeAsset(() =>
            {
                b.bearBodyPrefab = Make.Image("BearBody", null).gameObject;
                b.colorPrefab = Make.Ui("ColorItem");
                Make.Image("Circle", b.colorPrefab.transform);
                b.patternPrefab = Make.Ui("PatternItem");
                Make.Image("Pattern", b.patternPrefab.transform);
                b.foodPrefab = Make.Image("FoodItem", null).gameObject;
                b.accPrefab = Make.Image("AccItem", null).gameObject;
                b.cardBgPrefab = Make.Image("CardBgItem", null).gameObject;
                b.cardPrefab = Make.Image("CardItem", null).gameObject;
                b.cardAccPrefab = Make.Add<CardAcc>(Make.Image("CardAcc", null).gameObject).gameObject;
                ((RectTransform)b.cardAccPrefab.transform).sizeDelta = new Vector2(200, 200);
                return 0;
            });
            b.cameraImage = camImage;
            b.capturedShotMask = (RectTransform)mask.transform;
            b.capturedShot = Make.Raw("CapturedShot", mask.transform);
            b.frame = Make.Ui("Frame", _canvas, false);
            b.cardBg = Make.Image("CardBg", _canvas, null, false);
            b.cardsSlot = Make.Ui("CardsSlot", _canvas, false).transform;
            b.cardsSlotTop = Make.Ui("CardsSlotTop", _canvas, false).transform;
            b.finalScreen = Make.Ui("FinalScreen", _canvas, false);
            b.shareButton = Make.Ui("ShareButton", b.finalScreen.transform);
            Make.Ui("HomeButton", b.finalScreen.transform);
            Make.Ui("RestartButton", b.finalScreen.transform);
            b.savingRibbon = Make.Ui("SavingRibbon", _canvas, false);
            b.savingRibbon2 = Make.Ui("SavingRibbon2", _canvas, false);
            b.accessoryController = accessories.GetComponent<AccessoryController>();
            b.shotCamera = gc.shotCamera;
            b.bearSwitch = bearSwitch;
            b.cleanFilter = cleanFilter;
        });
    }

    /// <summary>Bar i, hidden until its step, at the bottom of the screen.</summary>
    private static GameObject Bar(int i)
    {
        var bar = Make.Ui("Bar" + i, _canvas, false, 0, -800, 1080, 300);
        Make.Add<BarAnimator>(bar);
        return bar;
    }

    /// <summary>n drag items named after their kind, spread along the bar; fill adds fixed content.</summary>
    private static GameObject[] Slots(GameObject bar, string kind, int n, System.Action<Transform, int> fill)
    {
        return Enumerable.Range(0, n).Select(i =>
        {
            // Slots are spread evenly from x -450 to 450: with n = 3 they sit at -450, 0 and 450,
            // and with n = 6 they are 180 apart. A single slot is centred at 0, which also avoids
            // dividing by n - 1 = 0.
            var slot = Make.Ui(kind, bar.transform, true, n == 1 ? 0 : -450 + i * 900f / (n - 1), 0, 150, 150);
            Make.Add<DragItem>(slot);
            Make.Add<Animator>(slot);
            fill?.Invoke(slot.transform, i);
            return slot;
        }).ToArray();
    }

    /// <summary>
    /// Turns a collection into head, body and toy id lists using Assets.Acc; the name must match an
    /// IAP member, or Enum.Parse throws.
    /// </summary>
    private static Collection Collection(string name, string letter, int count)
    {
        return new Collection
        {
            key = (IAP)System.Enum.Parse(typeof(IAP), name),
            heads = Assets.Acc("1", letter, count),
            bodies = Assets.Acc("2", letter, count),
            toys = Assets.Acc("3", letter, count),
        };
    }
}
