/*
 * Shows a message and a toggle whose state is read from a player preference and written back on
 * every change. The callback is added after the initial value is set, so setting it at start does
 * not write the preference.
 */
using UnityEngine;
using Wizard.Dialog.Setting;

namespace Wizard
{
	/// <summary>
	/// コピー等で一緒に選択を促す使い方を想定したダイアログです。
	/// </summary>
	public class DeckCopyDialog : MonoBehaviour
	{
		/// <summary>
		/// メッセージ
		/// </summary>
		[SerializeField]
		UILabel _textLabel;

		/// <summary>
		/// コピー先にも設定するトグルUI
		/// </summary>
		[SerializeField]
		ItemToggle _itemToggle;

		private void Start()
		{
			_itemToggle.SetTitleLabel(Data.SystemText.Get("Card_0181"));
			_itemToggle.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN), true);
			_itemToggle.AddChangeCallback(() =>
			{
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_COPY_SLEEVE_AND_SKIN, _itemToggle.GetValue());
            });
		}

		public void SetText(string text)
		{
			_textLabel.text = text;
		}
    }
}
