/*
 * Holds the fields every shop series shares. The setters are protected, so only a subclass fills
 * them, and BaseShopPurchasePage reads the two image paths to load its textures.
 */
namespace Wizard
{
	/// <summary>
	/// ショップの商品シリーズ(構築済みデッキ、リーダースキン、スリーブ)の共通の項目。
	/// </summary>
	[System.Serializable]
	public class BaseSeriesData
	{
		public int Id { get; protected set; }
		public string Name { get; protected set; }
		/// <summary>シリーズの紹介文</summary>
		public string Introduction { get; protected set; }
		/// <summary>シリーズのタイトル画像</summary>
		public string TitlePath { get; protected set; }
		/// <summary>ドラムロールに出す画像</summary>
		public string DrumrollPath { get; protected set; }
	}
}
