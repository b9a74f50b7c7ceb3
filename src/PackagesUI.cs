/*
 * Holds three coin packs and their three price labels; it is the type of CoinPackUI's
 * storeContainer field, and PerformPurchase writes the requested package number to the log.
 */
using UnityEngine;
using UnityEngine.Events;

public class PackagesUI : MonoBehaviour {

	public CoinPackUI package1;
	public CoinPackUI package2;
	public CoinPackUI package3;

	public TMPro.TextMeshProUGUI price1;
	public TMPro.TextMeshProUGUI price2;
	public TMPro.TextMeshProUGUI price3;

    public void RestoreCompletedTransactions()
    {
        
    }

    public void PerformPurchase(int package)
    {
        Debug.Log("Perform purchase " + package);
    }

	public void RequestProductData()
    {

    }
	
}
