/*
 * One clickable coin pack in the store. A click opens the shared purchase dialog, either for a
 * real-money pack of packValue coins or for converting omamori into coins. OnPackPurchased runs
 * only when the player confirms. The omamori price is computed at click time and kept in
 * omamoriPrice, so the confirm callback charges that same amount.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CoinPackUI : MonoBehaviour, IPointerClickHandler {

	public GameObject shade;
	public PackagesUI storeContainer;

	public int productId;
	public bool productAvailable;

	public bool costsRealMoney = true;

	public int packValue = 100;
	public float moneyPrice = 0.99f;
    public int omamoriPrice = 10;
    
    /// <summary>
    /// Runs every FixedUpdate; once the product is available and a shade exists, the shade is
    /// handed to OnActivateGrow.Deactivate.
    /// </summary>
    public void CheckShade()
	{
		if ((productAvailable) && (shade != null)) {
			OnActivateGrow.Deactivate(shade);
		}
	}

	public void RemoveShade()
	{
		if (shade) {
            shade.SetActive(false);
			Debug.Log (gameObject.name + " " + shade.name);
		}
	}

	public void FixedUpdate() {
		CheckShade ();
	}

	public void Start()
    {
		
	}

	public void OnEnable() {

	}

	public void OnDisable() {

	}

    public void OnPointerClick(PointerEventData eventData)
    {
        if (costsRealMoney)
        {
            string info = string.Format("Do you wish to buy {0} coins?", packValue);
            string price = string.Format("Price: {0}€", moneyPrice);
            GameLogic.Instance.store.purchaseUI.Show(info, price, PurchaseUI.Currency.Money, OnPackPurchased);
        }
        else
        {
            if (GameLogic.Instance.store.Omamori >= GameLogic.Instance.store.conversionRate)
            {
                // Integer division converts only whole multiples: with conversionRate 10 and 37
                // omamori, mul is 3 and the price is 30, leaving 7 omamori.
                int mul = GameLogic.Instance.store.Omamori / GameLogic.Instance.store.conversionRate;
                omamoriPrice = mul * GameLogic.Instance.store.conversionRate;
                string info;

                if (mul > 1)
                {
                    info = string.Format("Do you wish to buy {0} coins?", mul);
                }
                else
                {
                    info = string.Format("Do you wish to buy {0} coin?", mul);
                }

                string price = string.Format("Price: {0}", omamoriPrice);
                GameLogic.Instance.store.purchaseUI.Show(info, price, PurchaseUI.Currency.Omamori, OnPackPurchased);
            }
            else
            {
                GameLogic.Instance.store.infoUI.Show("Not enough omamori.");
            }   
        }
    }

    public void OnPackPurchased()
    {
        if (costsRealMoney)
        {
            GameLogic.Instance.store.AddCoins(packValue);
        }
        else
        {
            // The omamori are removed again here because the balance may change between the click
            // and the confirm; on success, 30 omamori at rate 10 give 3 coins.
            if (GameLogic.Instance.store.RemoveOmamori(omamoriPrice))
            {
                GameLogic.Instance.store.AddCoins(omamoriPrice / GameLogic.Instance.store.conversionRate);
            }
            else
            {
                //Not enough resources.
            }
        }
    }
}
