using UnityEngine;
using Billing;

/// <summary>
/// Buys products through the billing store. A paid coin product credits its coins through the shop;
/// the one other product removes the ads.
/// </summary>
public class IAPController : MonoBehaviour {
	public static IAPController instance;

	public string[] coinProducts;
	public int[] coinAmounts;

	void Awake() {
		instance = this;
	}

	public void PurchaseProduct(string productId) {
		BillingStore.Purchase(productId, PurchaseDone);
	}

	void PurchaseDone(string productId, bool paid) {
		if (!paid)
			return;
		int index = System.Array.IndexOf(coinProducts, productId);
		if (index >= 0)
			ShopScreen.instance.BuyIAP(coinAmounts[index]);
		else
			StatsManager.instance.removedAds = true;
	}
}
