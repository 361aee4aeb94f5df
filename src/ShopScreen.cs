using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the products with their bought state and buys them.
/// </summary>
public class ShopScreen : MonoBehaviour {
    private static readonly IAP[] Products = { IAP.Fairy, IAP.Rainbow, IAP.Sports, IAP.RemoveAds };

    public Text list;

    /// <summary>
    /// The shop is the same from the menu and from the accessory buttons; the log says which.
    /// </summary>
    public void Open(bool fromAccessories) {
        Debug.Log("Shop opened" + (fromAccessories ? " from accessories" : ""));
        Refresh();
    }

    /// <summary>
    /// product is an IAP name: Fairy, Rainbow, Sports or RemoveAds.
    /// </summary>
    public void Buy(string product) {
        PurchaseController.Instance.Buy((IAP)System.Enum.Parse(typeof(IAP), product), Refresh);
    }

    public void Close() {
        Destroy(gameObject);
    }

    void Refresh() {
        list.text = string.Join("\n", Products.Select(p => p + (PurchaseController.Instance.Bought(p) ? ": bought" : ": not bought")));
    }
}
