/*
 * Builds the head, body and toy name lists for the current show type and hands out sprites one at
 * a time in a rotating order. Each list joins the first FreeAccNumber entries of the free
 * collection with the bought paid collections, and the show type is stored in PlayerPrefsExt. Show
 * rebuilds the lists, sets the per-kind cursors, then refreshes AccessoryController and each
 * DragItem. GrantReward raises the free count and calls Show so that the new item comes next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AccessoryDataController : MonoBehaviour
{
    private const string BODY_KEY = "Body";
    private const string HEAD_KEY = "Head";
    private const string TOY_KEY = "Toys";

    public const int FREE_ACC_INIT_NUMBER = 3;
    public const int FREE_ACC_MAX_NUMBER = 10;

    public static AccessoryDataController Instance;

    public Collection[] paidCollections;
    public Collection freeCollection;

    public DragItem[] items;

    public RewardPanel rewardPanel;

    private List<string> _heads;
    private List<string> _bodies;
    private List<string> _toys;

    private void Awake()
    {
        Instance = this;

        Show(IAP.All, true, false);
    }

    public IAP ShowType
    {
        get
        {
            return (IAP) System.Enum.Parse(typeof (IAP), PlayerPrefsExt.GetString("ShowType", "All"));
        }
        set
        {
            PlayerPrefsExt.SetString("ShowType", value.ToString());
        }
    }

    public Sprite GetNewAcc(string type)
    {
        List<string> data;
        string key;

        // Type "1" selects heads, "2" selects bodies, and any other string selects toys.
        if (type == "1")
        {
            data = Heads;
            key = HEAD_KEY;
        }
        else if (type == "2")
        {
            data = Bodies;
            key = BODY_KEY;
        }
        else
        {
            data = Toys;
            key = TOY_KEY;
        }

        // The saved cursor wraps to 0 when the list has shrunk since it was stored; the list must
        // hold at least one name, because data[i] is read unconditionally.
        int i = PlayerPrefsExt.GetInt(key);
        if (i >= data.Count)
        {
            i = 0;
        }

        // The cursor advances and wraps before loading. For example, with three names and a saved
        // 2, it returns name 2 and saves 0.
        int j = i + 1;
        if (j >= data.Count)
        {
            j = 0;
        }
        PlayerPrefsExt.SetInt(key, j);

        // Sprites load from Resources at Accessories/Bar/<collection>/<Head|Body|Toys>/<name>.
        string path = "Accessories/Bar/" + GetCollectionName(data[i]) + "/" + key + "/" + data[i];
        return Resources.Load<Sprite>(path);
    }

    string GetCollectionName(string fileName)
    {
        // The third character of the name picks the folder: f, r or s give Fairy, Rainbow or
        // Sports, and anything else gives Xmas; names shorter than three characters throw.
        string s = fileName[2].ToString();
        if (s == "f")
        {
            return "Fairy";
        }
        else if (s == "r")
        {
            return "Rainbow";
        }
        else if (s == "s")
        {
            return "Sports";
        }
        return "Xmas";
    }

    List<string> GetData(string type)
    {
        // For All, it adds the free prefix and then every bought collection in array order. For
        // Xmas, it adds only the free prefix. For any other type, it adds only the bought
        // collection with that key, which stays empty if that collection was not bought.
        // FreeAccNumber must not exceed the length of the free arrays.
        IEnumerable<Collection> res = paidCollections.Where(co => co.Bought);

        List<string> l = new List<string>();

        if (ShowType == IAP.All)
        {
            for (int i = 0; i < FreeAccNumber; i++)
            {
                l.Add(freeCollection.Data(type)[i]);
            }

            foreach (Collection co in res)
            {
                foreach (string s in co.Data(type))
                {
                    l.Add(s);
                }
            }
        }
        else if (ShowType == IAP.Xmas)
        {
            for (int i = 0; i < FreeAccNumber; i++)
            {
                l.Add(freeCollection.Data(type)[i]);
            }
        }
        else
        {
            foreach (var co in res)
            {
                if (co.key == ShowType)
                {
                    foreach (string s in co.Data(type))
                    {
                        l.Add(s);
                    }
                }
            }
        }

        return l;
    }

    /// <summary>
    /// Built on first read and cached until Show replaces it.
    /// </summary>
    List<string> Heads
    {
        get
        {
            if (_heads == null)
            {
                _heads = GetData("h");
            }
            return _heads;
        }
    }

    List<string> Bodies
    {
        get
        {
            if(_bodies == null)
            {
                _bodies = GetData("b");
            }
            return _bodies;
        }
    }

    List<string> Toys
    {
        get
        {
            if(_toys == null)
            {
                _toys = GetData("t");
            }
            return _toys;
        }
    }

    public int FreeAccNumber
    {
        get
        {
            return PlayerPrefsExt.GetInt("FreeAccNumber", FREE_ACC_INIT_NUMBER);
        }
        set
        {
            // Clamping to 0–10 stops GrantReward's increment from passing the maximum.
            PlayerPrefsExt.SetInt("FreeAccNumber", Mathf.Clamp(value, 0, FREE_ACC_MAX_NUMBER));
        }
    }

    public void UpdateAfterIAP(IAP key = IAP.Null)
    {
        Show(key == IAP.Null ? ShowType : key);
    }

    public void Show(IAP type, bool resetOrder = true, bool sound = true)
    {
        if (sound)
        {
            SoundController.Instance.Play("AccessoryPlaced");
        }

        ShowType = type;
        _heads = GetData("h");
        _bodies = GetData("b");
        _toys = GetData("t");

        // A reset starts every kind at its first name. Otherwise each cursor points at the newest
        // unlocked free item (index FreeAccNumber - 1), or at 0 if that name is not in the list,
        // so the next GetNewAcc returns the item just earned.
        if (resetOrder)
        {
            PlayerPrefsExt.SetInt(HEAD_KEY, 0);
            PlayerPrefsExt.SetInt(BODY_KEY, 0);
            PlayerPrefsExt.SetInt(TOY_KEY, 0);
        }
        else
        {
            string h = freeCollection.heads[FreeAccNumber - 1];
            string b = freeCollection.bodies[FreeAccNumber - 1];
            string t = freeCollection.toys[FreeAccNumber - 1];

            int hi = 0, bi = 0, ti = 0;

            for (int i = 0; i < _heads.Count; i++)
            {
                if (_heads[i] == h)
                {
                    hi = i;
                    break;
                }
            }

            for (int i = 0; i < _bodies.Count; i++)
            {
                if (_bodies[i] == b)
                {
                    bi = i;
                    break;
                }
            }

            for (int i = 0; i < _toys.Count; i++)
            {
                if (_toys[i] == t)
                {
                    ti = i;
                    break;
                }
            }

            PlayerPrefsExt.SetInt(HEAD_KEY, hi);
            PlayerPrefsExt.SetInt(BODY_KEY, bi);
            PlayerPrefsExt.SetInt(TOY_KEY, ti);
        }



        // The UI refresh runs only once an AccessoryController has registered itself, so Show also
        // works before the menu exists.
        if (AccessoryController.Instance != null)
        {
            AccessoryController.Instance.UpdateState();
            UpdateItems();
        }
    }

    void UpdateItems()
    {
        foreach (DragItem d in items)
        {
            d.UpdateState();
        }
    }

    public bool FreeItemsAvailable()
    {
        return FreeAccNumber < FREE_ACC_MAX_NUMBER;
    }
    public void HideLamps()
    {
        rewardPanel.Hide();
    }

    public void GrantReward()
    {
        FreeAccNumber++;
        rewardPanel.Show();

        SoundController.Instance.Play("Reward");

        // The first two branches both show everything; the display falls back to the Xmas
        // collection alone only when all free items are earned and no collection is bought.
        if (FreeItemsAvailable())
        {
            Show(IAP.All, false);
        }
        else if (PurchaseController.Instance.AnyCollectionBought)
        {
            Show(IAP.All, false);
        }
        else
        {
            Show(IAP.Xmas, false);
        }
    }
}
