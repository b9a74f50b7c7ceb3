/*
 * Keeps a coin-balance label in step with the store. The label is filled when the panel is
 * enabled, and Update rewrites it only when the store's Coins differs from the cached value.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class BuyLifeUI : MonoBehaviour {
    public TextMeshProUGUI txtCoinStatus;

    private int coins;

    private void OnEnable()
    {
        coins = GameLogic.Instance.store.Coins;
        txtCoinStatus.text = string.Format("Get extra coins. (You have {0} <sprite=8>)", coins);
    }

    // Update is called once per frame
    void Update () {
        if (coins != GameLogic.Instance.store.Coins)
        {
            coins = GameLogic.Instance.store.Coins;
            txtCoinStatus.text = string.Format("Get extra coins. (You have {0} <sprite=8>)", coins);
        }
    }
}
