using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// What the store (Payment) reports back to the game, one call per outcome.
	/// </summary>
	public interface IPaymentCallback
	{
		void evInitializeSucceeded();
		void evInitializeFailed(string error);
		void evGetProductListSucceeded(List<PaymentSkuInfo> infos);
		void evGetProductListFailed(string error);
		void evPurchaseSucceeded(PaymentPurchase purchase);
		void evPurchaseFailed(string error);
		void evPurchaseCancelled(string error);
		void evConsumePurchaseSucceeded(PaymentPurchase purchase);
		void evConsumePurchaseFailed(string error);
	}
}
