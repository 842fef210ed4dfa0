using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Base of the game's purchase flows (PaymentImpl, PaymentPC). When the server asks the player
	/// to confirm a purchase alert, CallPaymentStartFromAlert starts the purchase again with the
	/// alert agreed.
	/// </summary>
	public abstract class PaymentBase : MonoBehaviour
	{
		//課金アラートに同意したか
		public bool IsAlertAgree { get; protected set; }

		/// <summary>
		/// 購入開始
		/// </summary>
		public abstract void purchaceStart(string productId, bool isFromAlert = false);

		/// <summary>
		/// 課金アラートに同意した後の購入開始
		/// </summary>
		public void CallPaymentStartFromAlert(string productId)
		{
			IsAlertAgree = true;
			purchaceStart(productId, true);
		}
	}
}
