/*
 * Builds one bear prefab: a root with a clip object, body parts that each have their own material,
 * highlight objects, and animation segments that split one clip timeline into consecutive frame
 * ranges. The ranges come from the static _frame counter. Build resets it to 0 before the
 * BearBehaviour init runs, so every bear gets the same frame numbers, and the order of the Anim
 * calls sets the order of the segments on the timeline. The BearBody component is created first so
 * that BearBehaviour can be given a reference to it.
 */
using GAF.Core;
using GAF.Objects;
using UnityEngine;

/// <summary>
/// The bear prefab Bears/Bear&lt;id&gt;: its body parts, highlights, animation segments of one clip
/// and mouth.
/// </summary>
public static class BearPrefab
{
    /// <summary>
    /// Last frame handed out so far; Anim advances it and Build resets it, so its value only has
    /// meaning during a single Build.
    /// </summary>
    private static uint _frame;

    public static GameObject Build(string id)
    {
        var root = Make.Go("Bear" + id);
        var t = root.transform;
        var clip = Make.Add<GAFMovieClip>(Make.Go("Clip", t));
        // The body's colour material is the only entry in toColor, and Host's show command reads
        // it as toColor[0].
        var material = new Material { name = "Bear" + id + "Body" };
        var body = Make.Add<BearBody>(root, b =>
        {
            b.toColor = new[] { material };
            b.pawLeft = Part("PawLeft", t, false);
            b.pawRight = Part("PawRight", t, false);
            b.bodyAcc = Part("BodyAcc", t, false);
            b.headAcc = Part("HeadAcc", t, false);
            b.armTopAcc = new[] { Part("ArmTopLeft", t, false), Part("ArmTopRight", t, false) };
            b.earsPat = new[] { Part("EarLeft", t, true), Part("EarRight", t, true) };
            b.legsPat = new[] { Part("LegLeft", t, true), Part("LegRight", t, true) };
            b.accSlot1 = Part("AccSlot1", t, false).gameObject;
            b.accSlot2 = Part("AccSlot2", t, false).gameObject;
        });
        var anims = Make.Go("Animations", t).transform;
        // Reset before the segments are created, so the first segment, Intro1, starts at frame 1.
        _frame = 0;
        Make.Add<BearBehaviour>(root, b =>
        {
            b.bearBody = body;
            b.faceRoot = Make.Go("FaceRoot", t, true, 0, 150);
            b.bodyHighlight = Make.Go("BodyHighlight", t, false);
            b.heartHighlight = Make.Go("HeartHighlight", t, false);
            b.earsHighlight = new[] { Make.Go("EarHighlightLeft", t, false), Make.Go("EarHighlightRight", t, false) };
            b.handHighlight = Make.Go("HandHighlight", t, false);
            b.legsHighlight = new[] { Make.Go("LegHighlightLeft", t, false), Make.Go("LegHighlightRight", t, false) };
            b.clip = clip;
            // Call order sets the frames: at 30 frames a second, Intro1 covers frames 1 to 60,
            // Intro2 covers 61 to 120, Color covers 121 to 150, and each later segment starts
            // right after the one before it.
            b.intro = new[] { Anim("Intro1", anims, 2), Anim("Intro2", anims, 2) };
            b.color = Anim("Color", anims, 1);
            b.face = Anim("Face", anims, 1);
            b.ears = new[] { Anim("Ears1", anims, 1), Anim("Ears2", anims, 1), Anim("Ears3", anims, 1) };
            b.wave = Anim("Wave", anims, 1);
            b.wave2 = Anim("Wave2", anims, 1);
            b.legs = Anim("Legs", anims, 1);
            b.heart = Anim("Heart", anims, 1);
            b.life = new[] { Anim("Life1", anims, 3), Anim("Life2", anims, 3), Anim("Life3", anims, 3) };
            b.food = new[] { Anim("Feed1", anims, 1), Anim("Feed2", anims, 1), Anim("Feed3", anims, 1) };
            b.photo = new[] { Anim("Photo1", anims, 2), Anim("Photo2", anims, 2), Anim("Photo3", anims, 2) };
            b.secret = new[] { Anim("Secret1", anims, 2), Anim("Secret2", anims, 2) };
            b.mouthController = Make.Add<MouthController>(root);
        });
        return root;
    }

    /// <summary>A part of the bear drawn with its own material.</summary>
    private static GAFObject Part(string name, Transform parent, bool active)
    {
        var go = Make.Go(name, parent, active);
        // Each part gets a new material named after it, so no two parts or bears share a material.
        Make.Add<Renderer>(go, r => r.sharedMaterial = new Material { name = name });
        return Make.Add<GAFObject>(go);
    }

    /// <summary>The next segment of the clip, seconds long at 30 frames a second.</summary>
    private static AnimationBehaviour Anim(string name, Transform parent, int seconds)
    {
        return Make.Add<AnimationBehaviour>(Make.Go(name, parent, false), a =>
        {
            // Example: with _frame at 150, a one-second segment gets start 151 and finish 180, and
            // _frame is left at 180 for the next segment.
            a.startFrame = _frame + 1;
            a.finishFrame = _frame += (uint)(30 * seconds);
        });
    }
}
