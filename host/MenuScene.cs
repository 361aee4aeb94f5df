/*
 * Builds scene 0: a main camera, the InitController and the shared scene parts, then, under the
 * side bar's canvas, a hidden Main panel with play, gallery and cards buttons and a hidden Opening
 * screen that holds the opening bear.
 */
using UnityEngine;

/// <summary>
/// Scene 0, the menu: the opening, then the menu with its cards button.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        var camera = Make.Go("Main Camera");
        camera.tag = "MainCamera";
        Make.Add<Camera>(camera);
        Make.Add<InitController>(Make.Go("InitController"));
        var gc = SceneParts.Build();
        var canvas = gc.sideBar.transform.parent;
        gc.main = Make.Ui("Main", canvas, false);
        Make.Ui("PlayButton", gc.main.transform, true, 0, -300);
        Make.Ui("GalleryButton", gc.main.transform, true, -300, -600);
        gc.cardsButton = Make.Ui("CardsButton", gc.main.transform, true, 300, -600);
        gc.opening = Make.Add<OpeningScreen>(Make.Ui("Opening", canvas, false)).gameObject;
        gc.openingBear = Make.Ui("OpeningBear", gc.opening.transform);
    }
}
