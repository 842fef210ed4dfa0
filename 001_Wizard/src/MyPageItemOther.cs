/*
 * Drives the other tab of the my page: Show runs the base show, then fades in the other buttons.
 * Received page data goes only to the button mover.
 */
using Wizard;

/// <summary>
/// マイページのその他部品
/// </summary>
public class MyPageItemOther : MyPageItem
{
	/// <summary>
	/// ボタン移動
	/// </summary>
	[UnityEngine.SerializeField]
	private MyPageOtherButtonMove _otherButtonMove;

	/// <summary>
	/// その他のボタン
	/// </summary>
	[UnityEngine.SerializeField]
	private MyPageOtherButtons _otherButtons;

	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);
		this._otherButtonMove.FadeInOtherBtns();
	}

	public override void OnMyPageInfoReceive()
	{
		this._otherButtonMove.OnMyPageInfoReceive();
	}
}
