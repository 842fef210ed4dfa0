/*
 * Plain data holder for one store product. The constructor fills title, price, description and
 * product id. The currency, download and type fields keep their defaults unless set directly, and
 * downloadContentLengths starts as an empty list.
 */
using System.Collections.Generic;

public class PaymentSkuInfo
{
	#region プロパティ

	public string title;
	public string price;
	public string description;
	public string productId;

	public string currencyCode;
	public string currencySymbol;
	public string formattedPrice;
	public double priceAmountMicros;
	public string countryCode;
	public string downloadContentVersion;
	public bool downloadable;
	public string type;
	public List<long> downloadContentLengths = new List<long>();

	#endregion

	public PaymentSkuInfo(string strShopName, string strPrice, string strShopDescription, string strProductID)
	{
		title = strShopName;
		price = strPrice;
		description = strShopDescription;
		productId = strProductID;
	}
}
