/*
 * Switches a shop row between coin-purchase controls and the infinite-item sprite. setButton(true)
 * hides the buy buttons, coin, prices and icon and shows sprInfiniteBuy; setButton(false) does the
 * reverse.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
#pragma warning disable 0649

    public GameObject btnBuy, coin,icon;
    public GameObject btnInApp, labelPrice;
    public GameObject sprInfiniteBuy, labelPriceInApp;

    public void setButton(bool inAppBuyed)
    {
        NGUITools.SetActive(btnBuy, !inAppBuyed);
        NGUITools.SetActive(coin, !inAppBuyed);
        NGUITools.SetActive(btnInApp, !inAppBuyed);
        NGUITools.SetActive(labelPrice, !inAppBuyed);
        NGUITools.SetActive(sprInfiniteBuy, inAppBuyed);
        NGUITools.SetActive(labelPriceInApp, !inAppBuyed);
        NGUITools.SetActive(icon, !inAppBuyed);
    }
}
