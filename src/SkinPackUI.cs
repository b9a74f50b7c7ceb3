/*
 * One skin tile in the store. Deselect shows the locked or unlocked look, and Select shows the
 * selected look and saves the skin id to the profile. A click on a locked tile starts a coin
 * purchase through the shared dialog. OnSkinPurchased unlocks, selects and saves the tile only if
 * the coins can still be removed. The store's SkinsUI coordinates selection across tiles by
 * deselecting the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class SkinPackUI : MonoBehaviour, IPointerClickHandler {

    public Material skinMat;

    public TextMeshProUGUI txtUnlock;
    public TextMeshProUGUI txtUnlocked;
    public TextMeshProUGUI txtSelected;

    public TextMeshProUGUI txtPrice;

    public Image imgCheckmark;
    public Image imgDarkFader;

    public int price = 100;

    private bool selected = false;
    private int skinID;
    private bool isUnlocked;

    public bool Selected
    {
        get { return selected; }
        // Setting false runs Deselect and clears the flag; Deselect on its own changes only the
        // visuals and leaves selected as it was.
        set
        {
            selected = value;
            if (selected)
            {
                Select();
            }
            else
            {
                Deselect();
            }
        }
    }

    public int SkinID
    {
        get { return skinID; }
    }
    public bool IsUnlocked
    {
        get { return isUnlocked; }
        set { isUnlocked = value;  }
    }

    public void Initialize(int idx, bool unlocked)
    {
        skinID = idx;
        txtPrice.text = price.ToString();
        isUnlocked = unlocked;
        Deselect();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (selected)
        {
            return;
        }
        if (isUnlocked)
        {
            // Assigning SkinsUI.SelectedSkin first deselects the previous tile and changes the
            // sheep's material, and only then is this tile marked selected.
            GameLogic.Instance.store.skinsUI.SelectedSkin = this;
            Select();
        }
        else
        {
            Purchase();
        }
    }

    private void Select()
    {
        selected = true;
        txtUnlock.gameObject.SetActive(false);
        txtUnlocked.gameObject.SetActive(false);
        txtPrice.gameObject.SetActive(false);
        txtSelected.gameObject.SetActive(true);
        imgCheckmark.gameObject.SetActive(true);
        imgDarkFader.gameObject.SetActive(false);
        GameLogic.Instance.profile.SaveNewSelectedSkin(skinID);
    }

    private void Deselect()
    {
        txtUnlock.gameObject.SetActive(!isUnlocked);
        txtUnlocked.gameObject.SetActive(isUnlocked);
        txtPrice.gameObject.SetActive(!isUnlocked);
        txtSelected.gameObject.SetActive(false);
        imgCheckmark.gameObject.SetActive(false);
        imgDarkFader.gameObject.SetActive(!isUnlocked);
    }

    private void Purchase()
    {
        // The balance is checked here only to choose between the dialog and the message; the coins
        // are taken after confirmation.
        if (GameLogic.Instance.store.Coins >= price)
        {
            string info = "Price: " + price;
            GameLogic.Instance.store.purchaseUI.Show("Do you wish to buy this wolly skin?", info, PurchaseUI.Currency.Coin, OnSkinPurchased);
        }
        else
        {
            GameLogic.Instance.store.infoUI.Show("Not enough coins.");
        }
    }

    public void OnSkinPurchased()
    {
        if (GameLogic.Instance.store.RemoveCoins(price))
        {
            // The tile is unlocked before SaveNewSkinPurchase because the profile copies its flags
            // from the tiles.
            isUnlocked = true;
            GameLogic.Instance.store.skinsUI.SelectedSkin = this;
            GameLogic.Instance.profile.SaveNewSkinPurchase();
            Select();
        }
        else
        {
            //Not enough /res
        }
    }
}
