/*
 * Holds one shop entry's references: icon, decoration, name, description, price and button texts,
 * and a buy button. It also has an eCandyShopItem value and a settable SortOrder.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICandyShopItem : MonoBehaviour
{
    public eCandyShopItem CandyShopADItem;

    public int SortOrder { get; set; }
    
    public Image Icon;
    public GameObject Deco;
    public Text GoodsName;
    public Text GoodsDiscript;
    public Button BuyButton;
    public Text Price;
    public Text ButtonTitle;
}
