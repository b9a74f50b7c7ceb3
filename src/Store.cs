/*
 * Keeps the player's coin and omamori balances and switches the store between its packages,
 * advertisement and skins panels. Initialize loads both balances from the profile. Every later
 * change goes through RefreshBalance, which redraws the counters, updates the conversion preview
 * and writes both values back to the profile. Initialize must therefore run before any add or
 * remove call. Otherwise the profile would be saved from starting values of zero instead of the
 * stored balances.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;

public class Store : MonoBehaviour
{
    public TextMeshProUGUI txtTitle;
    public GameObject packages;
    public AdvertisementUI advertisementUI;
    public SkinsUI skinsUI;
    public Button btnPackages;
    public Button btnAdvertisement;
    public Button btnSkins;
    public TextMeshProUGUI txtCoins;
    public TextMeshProUGUI txtOmamori;
    public TextMeshProUGUI txtConversionCoins;
    public TextMeshProUGUI txtConversionOmamori;
    public PurchaseUI purchaseUI;
    public InfoUI infoUI;
    public GameObject darkFader;
    public int conversionRate = 10;
    public int lifePrice = 10;


    private int coins = 0;
    private int omamori = 0;

    public int Coins
    {
        get { return coins; }
    }

    public int Omamori
    {
        get { return omamori; }
    }

    // Use this for initialization
    public void Initialize()
    {
        skinsUI.Initialize();
        coins = GameLogic.Instance.profile.Coins;
        omamori = GameLogic.Instance.profile.Omamori;
        RefreshBalance();
        advertisementUI.AdsRemoved = GameLogic.Instance.profile.AdsRemoved;
        // Resets the store to the packages panel with every popup hidden; the tab buttons'
        // interactable states are left unchanged.
        packages.SetActive(true);
        advertisementUI.gameObject.SetActive(false);
        skinsUI.gameObject.SetActive(false);
        purchaseUI.gameObject.SetActive(false);
        infoUI.gameObject.SetActive(false);
    }

    public void RefreshBalance()
    {
        txtCoins.text = coins.ToString();
        txtOmamori.text = omamori.ToString();
        // Above the rate, the preview offers as many whole coins as the omamori can buy and their
        // cost. For example, a rate of 10 and 37 omamori shows 3 coins for 30. At or below the
        // rate, it shows the base price of 1 coin for one rate's worth.
        if (omamori > conversionRate)
        {
            int convertCoins = omamori / conversionRate;
            int convertOmamori = convertCoins * conversionRate;

            txtConversionCoins.text = convertCoins.ToString();
            txtConversionOmamori.text = convertOmamori.ToString();
        }
        else
        {
            txtConversionCoins.text = "1";
            txtConversionOmamori.text = conversionRate.ToString();
        }

        GameLogic.Instance.profile.SaveNewBalance(coins, omamori);
    }

    public void AddCoins(int count)
    {
        coins += count;
        RefreshBalance();
    }

    /// <summary>
    /// Returns false without changing or saving anything when the balance is below count.
    /// </summary>
    public bool RemoveCoins(int count)
    {
        if (coins >= count)
        {
            coins -= count;
            RefreshBalance();
            return true;
        }
        return false;
    }

    public void AddOmamori(int count)
    {
        omamori += count;
        RefreshBalance();
    }

    public bool RemoveOmamori(int count)
    {
        if (omamori >= count)
        {
            omamori -= count;
            RefreshBalance();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a successful deduction of lifePrice notifies GameLogic; a failed one leaves the balance
    /// unchanged and shows the info popup instead.
    /// </summary>
    public void btnBuyLife_OnPointerDown()
    {
        if (RemoveCoins(lifePrice))
        {
            GameLogic.Instance.OnLifeBought();
        }
        else
        {
            infoUI.Show("Not enough coins.");
        }
    }

    #region Button Events

    /// <summary>
    /// Each tab handler shows its own panel and hides the other two. It also disables its own
    /// button, so the active tab cannot be picked again.
    /// </summary>
    public void evTrigPackages_OnPointerDown()
    {
        txtTitle.text = "PACKAGES";
        packages.SetActive(true);
        advertisementUI.gameObject.SetActive(false);
        skinsUI.gameObject.SetActive(false);

        btnPackages.interactable = false;
        btnAdvertisement.interactable = true;
        btnSkins.interactable = true;

    }

    public void evTrigAds_OnPointerDown()
    {
        txtTitle.text = "ADVERTISEMENT";
        packages.SetActive(false);
        advertisementUI.gameObject.SetActive(true);
        skinsUI.gameObject.SetActive(false);

        btnPackages.interactable = true;
        btnAdvertisement.interactable = false;
        btnSkins.interactable = true;

    }

    public void evTrigSkins_OnPointerDown()
    {
        txtTitle.text = "SKINS";
        packages.SetActive(false);
        advertisementUI.gameObject.SetActive(false);
        skinsUI.gameObject.SetActive(true);

        btnPackages.interactable = true;
        btnAdvertisement.interactable = true;
        btnSkins.interactable = false;

    }
    #endregion


}
