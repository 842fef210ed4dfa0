namespace Cute
{
	using UnityEngine;

	/// <summary>
	/// Analytics hooks for install, startup, account handover, story completion and purchase. Every
	/// method is empty, so calls have no effect.
	/// </summary>
	public static class FoxManager
	{
		public static void InitializeFox()
		{
		}
		/// <summary>
		/// 端末にインストールされたタイミングで呼ばれる
		/// </summary>
		public static void InstallEvent()
		{
		}

		/// <summary>
		/// 開始時に呼ばれる
		/// </summary>

		public static void StartupEvent()
		{
		}

		/// <summary>
		/// 引き継ぎの瞬間に呼ばれる
		/// </summary>
		public static void ViewerIDEvent()
		{
		}

		/// <summary>
		/// ストーリー最後まで見たタイミングで呼ばれる
		/// </summary>
		public static void TutorialCompleteEvent()
		{
		}

		/// <summary>
		/// 課金確定時に呼ばれるイベント
		/// </summary>
		/// <param name="price">Price.</param>
		/// <param name="currencycode">Currencycode.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		/// <param name="itemTitle">Item title.</param>
		/// <param name="productId">Product identifier.</param>
		public static void PaymentEvent(double price, string currencycode, string transactionId, string itemTitle, string productId)
		{
		}
	}
}
