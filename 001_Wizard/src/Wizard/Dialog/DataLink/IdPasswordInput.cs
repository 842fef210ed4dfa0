using UnityEngine;

namespace Wizard.Dialog.DataLink
{
	/// <summary>
	/// データリンクのID/パスワード入力欄
	/// </summary>
	public class IdPasswordInput : MonoBehaviour
	{
		/// <summary>
		/// ID入力バー。
		/// </summary>
		[SerializeField]
		public UIInputWizard _idInput = null;

		/// <summary>
		/// パスワード入力バー
		/// </summary>
		[SerializeField]
		public UIInputWizard _passwordInput = null;

		/// <summary>
		/// 入力欄をリセットする
		/// </summary>
		public void ResetInputValue()
		{
			// Both fields are cleared together so neither keeps an earlier value.
			_idInput.value = string.Empty;
			_passwordInput.value = string.Empty;
		}
	}
}
