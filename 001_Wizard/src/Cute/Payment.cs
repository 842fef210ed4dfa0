namespace Cute
{
	/// <summary>
	/// Stand-in for the store's purchase plug-in. This machine has no store: starting it fails,
	/// there are no products, and a purchase is never paid; each call reports its failure to the
	/// callback given to initialize.
	/// </summary>
	public static class Payment
	{
		private const string NO_STORE = "no store on this machine";

		private static IPaymentCallback callback;

		public static void initialize(IPaymentCallback paymentCallback, string publicKey)
		{
			callback = paymentCallback;
			callback.evInitializeFailed(NO_STORE);
		}

		public static void finalize()
		{
			callback = null;
		}

		public static void getProductList(string[] productIds)
		{
			if (callback != null)
			{
				callback.evGetProductListFailed(NO_STORE);
			}
		}

		public static void purchaseProduct(string productId)
		{
			if (callback != null)
			{
				callback.evPurchaseFailed(NO_STORE);
			}
		}

		public static void consumePurchase(string[] productIds, string orderId)
		{
			if (callback != null)
			{
				callback.evConsumePurchaseFailed(NO_STORE);
			}
		}
	}
}
