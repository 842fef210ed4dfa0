/*
 * Builds the arena deck-selection dialog: a message and one toggle tied to a saved setting. Init
 * fills the label with a deck-name text plus a second system text, then SettingToggle titles the
 * toggle, loads its value from PlayerPrefsWrapper and registers a callback that stores each change
 * under the same key.
 */
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;

/// <summary>
/// 闘技場デッキ選択ダイアログ.
/// </summary>
public class DeckDecisionColosseum : MonoBehaviour
{
	/// <summary>メインテキスト.</summary>
	[SerializeField]
	private UILabel _mainTextLabel;
	/// <summary>公開する用のチェックボックス.</summary>
	[SerializeField]
	private ItemToggle _toggle;

	/// <summary>
	/// デッキを選択した場合の初期表示.
	/// </summary>
    public void Init(DeckData inDeck)
    {
		string message = Data.SystemText.Get( "Card_0006", new string[] { inDeck.GetDeckName() } );
		// The second text goes on its own line below the deck-name message.
		message = message + "\n" + Data.SystemText.Get( "Colosseum_0081" );
		this._mainTextLabel.text = message;

		SettingToggle();
    }


	/// <summary>
	/// 設定のチェックボックスを設置する.
	/// </summary>
	protected ItemToggle SettingToggle()
	{
		SystemText text = Data.SystemText;
		ItemToggle item = this._toggle;

		item.SetTitleLabel( text.Get( "Colosseum_0085" ) );

		// PlayerPrefsに存在していればそれに合わせる
		item.SetValue( PlayerPrefsWrapper.GetBool( PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING ) );

		// コールバックの設定
		item.AddChangeCallback( () => {
			// The value is read inside the callback, so the stored flag always matches what the
			// user just picked.
			bool isActive = item.GetValue();
			PlayerPrefsWrapper.SetBool( PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING, isActive );
		} );

		// 境界線を表示
		item.SetActive_SeparatorLine( true );

		return item;
	}
}
