/*
 * Applies appearance changes to the bear's renderers: colour parameters on materials, pattern
 * textures for ears and legs, paw textures, and accessory textures loaded from Resources by id. In
 * an accessory id, the letter at index 2 maps to a category folder; head and body paths also use
 * the character at index 4 of this object's name as a size folder. Hand toys go onto the right
 * paw, which may exist as two alternative objects whose visible one follows SwapPaws; other toys
 * go into one of two slots chosen by the side of the drop position. Turn and Clean methods change
 * visibility and sorting order only.
 */
using System.Collections.Generic;
using System.Linq;
using GAF.Objects;
using UnityEngine;

public class BearBody : MonoBehaviour
{
    /// <summary>
    /// SetColor writes shader properties straight onto these materials, so every renderer using
    /// them changes.
    /// </summary>
    public Material[] toColor;

    [Header("Assets")]

    [Header("Holders")]
    public GAFObject pawLeft;
    public GAFObject pawRight;
    public GAFObject bodyAcc;
    public GAFObject headAcc;
    public GAFObject[] armTopAcc;
    public GAFObject[] earsPat;
    public GAFObject[] legsPat;
    public GameObject accSlot1;
    public GameObject accSlot2;

    public GAFObject pawLeft2;
    public GAFObject pawRight2;
    private bool _pawsSwapped = false;
    private bool _rightPawSet = false;

    /// <summary>
    /// Keyed by the letter at index 2 of an id; a letter not listed makes the dictionary indexer
    /// throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string, string> accCategories = new Dictionary<string, string>()
    {
        { "f", "Fairy" },
        { "r", "Rainbow" },
        { "s", "Sports" },
        { "x", "Xmas" },
    };

    /// <summary>
    /// Toy ids that go on the right paw instead of an accessory slot.
    /// </summary>
    private List<string> _handAcc = new List<string>()
    {
        "3_f_1",
        "3_f_2",
        "3_f_3",
        "3_f_9",
        "3_r_6",
        "3_x_9",
        "3_r_12",
    };

    /// <summary>
    /// _pawsSwapped follows the shown paw pair, so later hand toys go onto that pair.
    /// </summary>
    public void SwapPaws(bool v)
    {
        // Without the second paw pair there is nothing to swap.
        if (pawLeft2 == null)
        {
            return;
        }

        _pawsSwapped = v;

        pawLeft.gameObject.SetActive(!v);
        pawLeft2.gameObject.SetActive(v);

        // The right paws are toggled only while a hand toy is on them.
        if (_rightPawSet)
        {
            pawRight.gameObject.SetActive(!v);
            pawRight2.gameObject.SetActive(v);
        }
    }

    public void SetColor(BodyColor color)
    {
        foreach (var t in toColor)
        {
            t.SetColor("_CustomColorMultiplier", color.color);
            t.SetFloat("_Brightness", color.brightness);
            t.SetFloat("_Contrast", color.contrast);
            t.SetFloat("_Saturation", color.saturation);
        }
    }

    public void SetEars(Texture texture)
    {
        foreach (var t in earsPat)
        {
            SetTexture(t, texture, true, null, true);
        }
    }

    public void SetLeftPaw(string id)
    {
        var texture = Resources.Load<Texture>("Paws/" + id);
        SetTexture(pawLeft, texture, false, null, true);
        if (pawLeft2 != null)
        {
            SetTexture(pawLeft2, texture, false, null, true);
            // The alternate left paw gets the same texture but stays hidden until SwapPaws(true).
            pawLeft2.gameObject.SetActive(false);
        }
    }

    public void SetLegs(Texture texture)
    {
        foreach (var t in legsPat)
        {
            SetTexture(t, texture, true, null, true);
        }
    }

    public void SetHeadAcc(string id)
    {
        var size = name[4].ToString();
        var category = accCategories[id[2].ToString()];
        // Example: id "1_r_4" with size "2" loads "Accessories/Acc/2/Rainbow/1_r_4".
        var path = "Accessories/Acc/" + size + "/" + category + "/";
        var texture = Resources.Load<Texture>(path + id);
        SetTexture(headAcc, texture, false, null, true);
    }

    public void SetBodyAcc(string id)
    {
        var size = name[4].ToString();
        var category = accCategories[id[2].ToString()];
        var path = "Accessories/Acc/" + size + "/" + category + "/";
        var texture = Resources.Load<Texture>(path + id);
        // Dropping the first four characters ("2_s_12" becomes "12") names a companion texture for
        // the arm pieces; if none loads, the arm pieces are hidden.
        var texture2 = Resources.Load<Texture>(path + id.Remove(0, 4));
        foreach (var t in armTopAcc)
        {
            if (texture2 != null)
            {
                SetTexture(t, texture2, false, null, true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
        SetTexture(bodyAcc, texture, false, null, true);
    }

    public void SetToyAcc(string id, Vector3 pos)
    {
        var size = name[4].ToString();
        var category = accCategories[id[2].ToString()];
        var path = "Accessories/Toys/" + category + "/" + id;
        var texture = Resources.Load<Texture>(path);

        if (_handAcc.Contains(id))
        {
            if (pawRight2 != null)
            {
                _rightPawSet = true;
                // turnOn is false so both right paws get the texture, and only the pair matching
                // _pawsSwapped is shown.
                SetTexture(pawRight, texture, false, null, false);
                SetTexture(pawRight2, texture, false, null, false);
                if (_pawsSwapped)
                {
                    pawRight2.gameObject.SetActive(true);
                }
                else
                {
                    pawRight.gameObject.SetActive(true);
                }
            }
            else
            {
                SetTexture(pawRight, texture, false, null, true);
            }
        }
        else
        {
            // A drop position left of x = 0 goes to accSlot1, any other to accSlot2.
            SetTexture(null, texture, false, pos.x < 0 ? accSlot1 : accSlot2);
        }
    }

    void SetTexture(GAFObject obj, Texture texture, bool pattern = false, GameObject go = null, bool turnOn = true)
    {
        if (go != null)
        {
            go.SetActive(true);
            // Slot renderers change their sharedMaterial; the other paths use material, which in
            // Unity gives that renderer its own copy.
            go.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", texture);
        }
        else
        {
            if (turnOn)
            {
                obj.gameObject.SetActive(true);
            }
            // pattern selects the _MainTex2 property instead of _MainTex.
            obj.GetComponent<Renderer>().material.SetTexture(pattern ? "_MainTex2" : "_MainTex", texture);
        }
    }

    /// <summary>
    /// v defaults to false, so TurnOff hides; when o is given, it is used instead of obj.
    /// </summary>
    void TurnOff(GAFObject obj, bool v = false, GameObject o = null)
    {
        if (o != null)
        {
            o.SetActive(v);
        }
        else
        {
            obj.gameObject.SetActive(v);
        }
    }

    /// <summary>
    /// v true puts the sorting order at 0; false raises it to 9 for body and head, and to 10 for
    /// arm pieces and toys.
    /// </summary>
    public void TurnBodyAcc(bool v)
    {
        foreach (var t in armTopAcc)
        {
            SetOrder(t.gameObject, v);
        }
        SetOrder(bodyAcc.gameObject, v, 9);
    }

    public void TurnHeadAcc(bool v)
    {
        SetOrder(headAcc.gameObject, v, 9);
    }

    public void TurnToy(int slot, bool v)
    {
        if (slot == 1)
        {
            SetOrder(pawRight.gameObject, v);
        }
        if (slot == 2)
        {
            SetOrder(accSlot1, v);
        }
        if (slot == 3)
        {
            SetOrder(accSlot2, v);
        }
    }

    public void CleanBodyAcc()
    {
        foreach (var t in armTopAcc)
        {
            TurnOff(t);
        }
        TurnOff(bodyAcc);
        // Resets the order to 0 after hiding, so the next accessory starts at the default order.
        SetOrder(bodyAcc.gameObject, true);
    }

    public void CleanHeadAcc()
    {
        TurnOff(headAcc);
        SetOrder(headAcc.gameObject, true);
    }

    public void CleanToy(int slot)
    {
        if (slot == 1)
        {
            TurnOff(pawRight);
            if (pawRight2 != null)
            {
                TurnOff(pawRight2);
            }
            // Clearing this stops SwapPaws from showing an empty right paw.
            _rightPawSet = false;
        }
        if (slot == 2)
        {
            TurnOff(null, false, accSlot1);
        }
        if (slot == 3)
        {
            TurnOff(null, false, accSlot2);
        }
        // Resets the slot's sorting order to 0.
        TurnToy(slot, true);
    }

    public void CleanAccColliders()
    {
    }

    public void CleanToys()
    {
        accSlot1.SetActive(false);
        accSlot2.SetActive(false);
    }

    /// <summary>
    /// Example: SetOrder(headAcc, false, 9) sets sortingOrder 9; passing true sets 0.
    /// </summary>
    void SetOrder(GameObject o, bool v, int order = 10)
    {
        o.GetComponent<Renderer>().sortingOrder = v ? 0 : order;
    }
}
