using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The coin packs and the taxi sign; only a purchase the store completes is credited and saved.
/// </summary>
public class InAppStore : MonoBehaviour, IStoreListener {
	public const string kCoins1000 = "coins_1000";
	public const string kCoins3500 = "coins_3500";
	public const string kCoins10000 = "coins_10000";
	public const string kCoins25000 = "coins_25000";
	public const string kTaxiSign = "taxi_sign";

	public string s1000 = string.Empty;
	public string s3500 = string.Empty;
	public string s10000 = string.Empty;
	public string s25000 = string.Empty;
	public string sTaxiSign = string.Empty;

	IStoreController storeController;

	void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (kCoins1000, ProductType.Consumable);
		builder.AddProduct (kCoins3500, ProductType.Consumable);
		builder.AddProduct (kCoins10000, ProductType.Consumable);
		builder.AddProduct (kCoins25000, ProductType.Consumable);
		builder.AddProduct (kTaxiSign, ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	public void BuyConsumable1000 () { BuyProductID (kCoins1000); }
	public void BuyConsumable3500 () { BuyProductID (kCoins3500); }
	public void BuyConsumable10000 () { BuyProductID (kCoins10000); }
	public void BuyConsumable25000 () { BuyProductID (kCoins25000); }
	public void BuyNonConsumableTaxiSign () { BuyProductID (kTaxiSign); }

	void BuyProductID (string productId) {
		if (storeController == null)
			return;
		Product product = storeController.products.WithID (productId);
		if (product != null && product.availableToPurchase) {
			storeController.InitiatePurchase (product);
		}
	}

	string Price (string productId) {
		Product product = storeController.products.WithID (productId);
		return (product != null && product.metadata.localizedPriceString != null) ? product.metadata.localizedPriceString : string.Empty;
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
		s1000 = Price (kCoins1000);
		s3500 = Price (kCoins3500);
		s10000 = Price (kCoins10000);
		s25000 = Price (kCoins25000);
		sTaxiSign = Price (kTaxiSign);
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		// No store: prices stay empty and the Buy methods do nothing.
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		MainController m = GetComponent<MainController> ();
		switch (args.purchasedProduct.definition.id) {
		case kCoins1000: m.money = m.money + 1000; break;
		case kCoins3500: m.money = m.money + 3500; break;
		case kCoins10000: m.money = m.money + 10000; break;
		case kCoins25000: m.money = m.money + 25000; break;
		case kTaxiSign: m.taxi = true; break;
		default: return PurchaseProcessingResult.Complete;
		}
		m.SaveProgress ();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		// Declined or cancelled: nothing is credited.
	}
}
