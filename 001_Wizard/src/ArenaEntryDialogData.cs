using UnityEngine;
using Wizard;

// 参加ダイアログデータ
public class ArenaEntryDialogData : MonoBehaviour
{
	#region Dialog

	/// <summary>
	/// Prefab instantiated for every pay confirmation; it must carry an ArenaBuyDialog component.
	/// </summary>
	public GameObject BuyDialogObject;
	public UILabel _mainText;

	//Dialog
	//チケット
	public UISprite _ticketSprite;
	/// <summary>
	/// Pay buttons whose click handlers and disabled state are set in ArenaEntryDialogBase.Start.
	/// </summary>
	public UIButton _ticketButton;
	//ルビー
	public UIButton _rupyButton;
	//クリスタル
	public UIButton _crystalButton;
	#endregion
	#region チケットラベル
	/// <summary>
	/// Each currency has a "have" row (title, owned count, unit) and a button row (title, subtitle,
	/// cost), all written in ArenaEntryDialogBase.Start.
	/// </summary>
	public UILabel _ticketHaveTitle;
	public UILabel _ticketHaveNum;
	public UILabel _ticketHaveUnit;

	public UILabel _ticketButtonTitle;
	public UILabel _ticketButtonSubTitle;
	public UILabel _ticketButtonUseNum;

	#endregion
	#region ルビーラベル
	public UILabel _rupyHaveTitle;
	public UILabel _rupyHaveNum;
	public UILabel _rupyHaveUnit;

	public UILabel _rupyButtonTitle;
	public UILabel _rupyButtonSubTitle;
	public UILabel _rupyButtonUseNum;
	#endregion
	#region クリスタルラベル
	public UILabel _crystalHaveTitle;
	public UILabel _crystalHaveNum;
	public UILabel _crystalHaveUnit;

	public UILabel _crystalButtonTitle;
	public UILabel _crystalButtonSubTitle;
	public UILabel _crystalButtonUseNum;
	#endregion
}
