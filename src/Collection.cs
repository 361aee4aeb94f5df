/*
 * A serializable set of accessory file names keyed by an IAP value. Data returns heads for "h",
 * bodies for "b" and toys for anything else, and Bought asks PurchaseController. DateBought
 * expects the stored purchase time in round-trip "O" format.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class Collection {
	public IAP key;

	public string[] bodies;
	public string[] heads;
	public string[] toys;

	public DateTime DateBought
    {
        get
        {
            string s = PlayerPrefsExt.GetString("Collection" + key.ToString() + "Date");
            return DateTime.ParseExact(s, "O", CultureInfo.InvariantCulture);
        }
    }

    public bool Bought
    {
        get
        {
            return PurchaseController.Instance.Bought(key);
        }
    }

    public string[] Data(string type)
    {
        if (type == "h")
        {
            return heads;
        }
        else if (type == "b")
        {
            return bodies;
        }
        else return toys;
    }
}
