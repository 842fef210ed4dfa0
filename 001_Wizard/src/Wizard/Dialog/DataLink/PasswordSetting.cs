using UnityEngine;
using Wizard.Dialog.Setting;

namespace Wizard.Dialog.DataLink
{
	/// <summary>
	/// データリンク削除時にアカウントと紐づけられたパスワードを登録する入力欄
	/// </summary>
	public class PasswordSetting : MonoBehaviour
	{
		/// <summary>
		/// 入力欄。
		/// </summary>
		[SerializeField]
		public UIInputWizard _firstInput = null;

		/// <summary>
		/// 再入力欄
		/// </summary>
		[SerializeField]
		public UIInputWizard _secondInput = null;

		/// <summary>
		/// プライバシーポリシー
		/// </summary>
		[SerializeField]
		public UIButton _privacyPolicyButton;

		/// <summary>
		/// プライバシーポリシーに同意する
		/// </summary>
		[SerializeField]
		public ItemToggle _acceptToggle;

		/// <summary>
		/// 入力欄をリセットする
		/// </summary>
		public void ResetInputValue()
		{
			// Only the two text fields are cleared; the consent toggle keeps its current state.
			_firstInput.value = string.Empty;
			_secondInput.value = string.Empty;
		}
	}
}
