/*
 * Holds the id lists the scenes share and, in Register, creates a blank 2×2 sprite for every
 * Resources path the game loads, then builds the bear, face and popup prefabs inside a callback
 * passed to Engine.MakeAsset. Register is called before any scene is built, because scene code
 * such as Make.Image calls Resources.Load on these paths while it builds. Art both registers and
 * returns each sprite, naming it after the last path segment. Accessory ids come from Acc, which
 * joins a slot number, a collection letter and an index.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's asset lists and blank placeholder art at every Resources path the code loads, and
/// the prefabs.
/// </summary>
public static class Assets
{
    public static readonly string[] Bodies = { "1", "2", "3", "4", "5", "6" };
    public static readonly string[] Faces = { "1", "2", "3", "4", "5", "6" };
    public static readonly string[] Patterns = { "p1", "p2", "p3", "p4", "p5", "p6", "p7", "p8" };
    public static readonly string[] Paws = { "paw1", "paw2", "paw3" };
    public static readonly string[] Foods = { "apple", "banana", "carrot", "honey", "cookie", "pear", "fish", "cake" };
    public static readonly string[] CardBgs = { "1_1", "1_2", "1_3", "1_4" };
    public static readonly string[] CardSlogans = { "2_1", "2_2", "2_3", "2_4" };
    public static readonly string[] CardItems = { "3_1", "3_2", "3_3", "3_4" };
    /// <summary>Collection name and its letter in accessory ids ("1_f_2": slot 1, Fairy, item 2).</summary>
    public static readonly (string name, string letter, int count)[] Collections = { ("Fairy", "f", 4), ("Rainbow", "r", 4), ("Sports", "s", 4), ("Xmas", "x", 10) };

    /// <summary>
    /// Builds count ids of the form slot_letter_i, with i running from 1 to count; for example,
    /// Acc("2", "r", 3) gives 2_r_1, 2_r_2 and 2_r_3, and a count of zero gives an empty array.
    /// </summary>
    public static string[] Acc(string slot, string letter, int count)
    {
        return Enumerable.Range(1, count).Select(i => slot + "_" + letter + "_" + i).ToArray();
    }

    public static Sprite Art(string path)
    {
        // The name is the text after the last slash, so Accessories/Acc/3/Fairy/1_f_2 gives 1_f_2;
        // a path with no slash has LastIndexOf -1, so the whole path becomes the name.
        var name = path.Substring(path.LastIndexOf('/') + 1);
        var sprite = Sprite.Create(Make.Blank(name), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        Resources.Register(path, sprite);
        return sprite;
    }

    public static void Register()
    {
        foreach (var id in Bodies) Art("SmallBears/" + id);
        foreach (var id in Patterns) { Art("Patterns/" + id); Art("PatternsSmall/" + id); }
        foreach (var id in Paws) Art("Paws/" + id);
        foreach (var id in Foods) Art("Food/" + id);
        foreach (var id in CardBgs) { Art("CardsBgs/" + id); Art("CardsBar/1/" + id); }
        // Slogans and items go under the folder named by their first character, so 2_1 lands at
        // CardsBar/2/2_1 and 3_4 at CardsBar/3/3_4; the backgrounds were put under folder 1 on the
        // line before.
        foreach (var id in CardSlogans.Concat(CardItems)) Art("CardsBar/" + id[0] + "/" + id);
        Art("Accessories/XmasButton");
        foreach (var (name, letter, count) in Collections)
        {
            // Every collection gets bar icons for its head (slot 1), body (slot 2) and toy (slot
            // 3) items, one for each index up to its count.
            foreach (var (slot, folder) in new[] { ("1", "Head"), ("2", "Body"), ("3", "Toys") })
                foreach (var id in Acc(slot, letter, count)) Art("Accessories/Bar/" + name + "/" + folder + "/" + id);
            foreach (var id in Acc("3", letter, count)) Art("Accessories/Toys/" + name + "/" + id);
            foreach (var size in Bodies)
            {
                // Worn head and body art is registered once per body id, so each of the six bodies
                // has its own copy under Accessories/Acc/<body>.
                foreach (var id in Acc("1", letter, count).Concat(Acc("2", letter, count))) Art("Accessories/Acc/" + size + "/" + name + "/" + id);
                // Only the odd bodies have an arm layer ("2_f_1" has the arm texture "1").
                for (int i = 1; i <= count; i += 2) Art("Accessories/Acc/" + size + "/" + name + "/" + i);
            }
        }
        // The bear, face and popup prefabs are created inside the callback passed to
        // Engine.MakeAsset, then registered under their Resources paths.
        Engine.MakeAsset(() =>
        {
            foreach (var id in Bodies) Resources.Register("Bears/Bear" + id, BearPrefab.Build(id));
            foreach (var id in Faces)
            {
                var face = Make.Go("Face" + id);
                // Each face gets six scale values on BearFace and a hidden Mouth child that
                // FaceBehaviour holds.
                Make.Add<BearFace>(face, f => f.scales = new[] { 1f, 0.95f, 1.05f, 0.9f, 1.1f, 1f });
                Make.Add<FaceBehaviour>(face, f => f.mouth = Make.Go("Mouth", face.transform, false));
                Resources.Register("BearFaces/" + id, face);
                // Besides the face object at BearFaces/id, a separate UI item is registered at
                // Faces/id; its blank sprite has its pivot at the corner (Vector2.zero), not at
                // the centre as in Art.
                var item = Make.Ui("Face" + id);
                Make.Add<UnityEngine.UI.Image>(item, i => i.sprite = Sprite.Create(Make.Blank("Face" + id), new Rect(0, 0, 2, 2), Vector2.zero));
                Resources.Register("Faces/" + id, item);
            }
            Popups.Register();
            return 0;
        });
    }
}
