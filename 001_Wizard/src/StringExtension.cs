using Wizard;

/// <summary>
/// Product names shortened for the shop's plates.
/// </summary>
public static class StringExtension
{
	//表示する商品名の最大文字数
	private const int MAX_LENGTH_PRODUCT_NAME = 15;
	private const int MAX_LENGTH_PRODUCT_NAME_ALPHABET = 35;

	public static string TrimProductName(this string name)
	{
		return ShopCommonUtility.TrimProductName(name, Global.IsAlphabetLanguage() ? MAX_LENGTH_PRODUCT_NAME_ALPHABET : MAX_LENGTH_PRODUCT_NAME);
	}
}
