/// <summary>
/// Purchase lookup whose two getters each return an empty string.
/// </summary>
public class PaymentPurchase
{
	#region メソッド

	public string getProductId()
	{
		string productId = string.Empty;

		return productId;
	}

	public string getOrderId()
	{
		string orderId = string.Empty;

		return orderId;
	}

	#endregion
}
