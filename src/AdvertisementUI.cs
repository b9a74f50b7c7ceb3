/*
 * Shows Unity Ads and handles the paid option to turn ads off. Awake initializes the ad service
 * and restores the removed-ads state from the PlayerPrefs key "ads", hiding the remove button when
 * that state is set. ShowAdvertisement runs between game-over screens and always moves on to the
 * next screen. ShowAdvertisementFromStore grants one omamori, and only for a fully watched ad.
 * Buying removal spends coins through the store and writes the key, so later sessions start with
 * ads off.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertisementUI : MonoBehaviour
{
    public GameObject btnRemoveAdsObject;

    /// <summary>
    /// Static so the static show methods and every instance see the same state; Awake overwrites it
    /// from PlayerPrefs.
    /// </summary>
    public static bool areAdsRemoved;

    public int adRemovePrice = 50;
    private bool adsRemoved = false;

    private static string advertisementAppID = "YOUR_GAME_ID";
    
    public static void InitAdvertisements()
    {
        Advertisement.Initialize(advertisementAppID);
    }

    public bool AdsRemoved
    {
        // True if either this instance's flag or the shared static flag is set; the setter changes
        // only the instance flag.
        get { return adsRemoved || areAdsRemoved; }
        set { adsRemoved = value;  }
    }


    // Use this for initialization
    void Awake()
    {
        InitAdvertisements();

        if (PlayerPrefs.GetInt("ads") > 0)
        {
            areAdsRemoved = true;
        }
        else
        {
            areAdsRemoved = false;
        }

        if (areAdsRemoved)
        {
            btnRemoveAdsObject.SetActive(false);
        }
    }

    public void btnWatchAd_OnClick()
    {
        ShowAdvertisementFromStore();
    }

    public static void ShowAdvertisement()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the editor no ad is shown, so the game-over flow continues at once.
            GameLogic.Instance.gameUI.ShowNextGameOverScreen();
            return;
        }

        Debug.Log("checking for advertisement");
        Debug.Log("Advertisement");

        ShowOptions so = new ShowOptions();

        so.resultCallback = result =>
        {
            if (result == ShowResult.Finished)
                GameLogic.Instance.gameUI.OnAdvertisementWatched();

            // Runs for every result, including skipped and failed ads, so the game-over sequence
            // never stalls; only a finished ad earns the watched reward.
            GameLogic.Instance.gameUI.ShowNextGameOverScreen();
        };

        Advertisement.Show(null, so);
    }

    public static void ShowAdvertisementFromStore()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }

        // When no ad is ready, nothing is shown and no omamori is granted.
        if (Advertisement.IsReady())
        {
            ShowOptions so = new ShowOptions();

            so.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                    GameLogic.Instance.store.AddOmamori(1);
            };
            Advertisement.Show(null, so);
        }
    }

    public void btnRemoveAds_OnClick()
    {
        // If RemoveCoins returns false, ads stay on and the button stays visible.
        if (GameLogic.Instance.store.RemoveCoins(adRemovePrice))
        {
            areAdsRemoved = true;
            btnRemoveAdsObject.SetActive(false);
            // Awake treats any value above zero as removed when it reads the key back.
            PlayerPrefs.SetInt("ads", 1);
            PlayerPrefs.Save();
        }
        else
        {
            //Not enough cash.
        }
    }

}
