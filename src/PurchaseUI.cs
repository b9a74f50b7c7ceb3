/*
 * Confirmation dialog shared by the store's coin, omamori and skin purchases. Show turns on the
 * shared dark fader, fills the texts, picks the currency icon and keeps the callback. Confirm runs
 * that callback and then closes, cancel only closes, and closing turns the fader off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class PurchaseUI : MonoBehaviour {
    public enum Currency { Coin, Omamori, Money, Count }

    public TextMeshProUGUI txtInfo;
    public TextMeshProUGUI txtCost;
    public Image imgCoin;
    public Image imgOmamori;

    public OnPurchaseDelegate OnPurchaseEvent;

    public void Show(string info, string cost, Currency c, OnPurchaseDelegate OnPurchaseFunction)
    {
        gameObject.SetActive(true);
        GameLogic.Instance.store.darkFader.SetActive(true);
        txtInfo.text = info;
        txtCost.text = cost;
        // Money hides both icons, and Count matches no case, which leaves the icons as they were.
        switch (c)
        {
            case Currency.Coin:
                imgCoin.gameObject.SetActive(true);
                imgOmamori.gameObject.SetActive(false);
                break;
            case Currency.Omamori:
                imgCoin.gameObject.SetActive(false);
                imgOmamori.gameObject.SetActive(true);
                break;
            case Currency.Money:
                imgCoin.gameObject.SetActive(false);
                imgOmamori.gameObject.SetActive(false);
                break;
        }
        // Each Show replaces the stored callback, so only the most recent caller is told about a
        // confirm.
        OnPurchaseEvent = OnPurchaseFunction;
    }

    private void OnDisable()
    {
        GameLogic.Instance.store.darkFader.SetActive(false);
    }

    public void btnCancel_OnClick()
    {
        gameObject.SetActive(false);
    }

    public void btnConfirm_OnClick()
    {
        if (OnPurchaseEvent != null)
        {
            OnPurchaseEvent();
        }

        gameObject.SetActive(false);
    }
}
