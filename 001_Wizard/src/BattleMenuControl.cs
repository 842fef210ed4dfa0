/*
 * Drives the in-battle menu. Start wires the four buttons, shows only the start-recording button,
 * then hides the menu object. The recording and close handlers all hide the menu and reverse the
 * battle manager's overlay backdrop. Surrender ends the battle through the battle controller and
 * moves to MyPage.
 */
using Wizard;
using UnityEngine;

/// <summary>
/// バトル中メニューを管理するクラス
/// </summary>
public class BattleMenuControl : MonoBehaviour
{
	/// <summary>
	/// 録画開始ボタン
	/// </summary>
	[SerializeField]
	private NguiObjs BtnStartRecording;

	/// <summary>
	/// 録画終了ボタン
	/// </summary>
	[SerializeField]
	private NguiObjs BtnStopRecording;

	/// <summary>
	/// リタイアボタン
	/// </summary>
	[SerializeField]
	private NguiObjs BtnSurrender;

	/// <summary>
	/// 戻るボタン
	/// </summary>
	[SerializeField]
	private NguiObjs BtnCloseMenu;

	//--------------------------------
	void OnEnable()
	{
	}

	/// <summary>
	/// Start runs once per component, so each handler is attached only once even if the menu is
	/// shown and hidden many times.
	/// </summary>
	private void Start()
	{
		//ボタンの設定
		UIEventListener.Get(BtnStartRecording.gameObject).onClick += OnBtnStartRecording;
		UIEventListener.Get(BtnStopRecording.gameObject).onClick += OnBtnStopRecording;
		UIEventListener.Get(BtnSurrender.gameObject).onClick += OnBtnSurrender;
		UIEventListener.Get(BtnCloseMenu.gameObject).onClick += OnBtnCloseMenu;
	
		BtnStopRecording.gameObject.SetActive(false);
		BtnStartRecording.gameObject.SetActive(true);

		// Done after the wiring, so the listeners are already in place when the menu is next
		// activated.
		this.gameObject.SetActive(false);
	}

	//*****************************************************
	//メニューを閉じる（録画開始）
	//*****************************************************
	private void OnBtnStartRecording(GameObject g)
	{
		this.gameObject.SetActive(false);
		// PlayReverse on the overlay backdrop is paired with hiding the menu; each of the three
		// closing handlers does both steps in the same order.
		BattleMgrBase.GetIns().SubUIOverLayBG.PlayReverse();
	}

	//*****************************************************
	//メニューを閉じる（録画終了）
	//*****************************************************
	private void OnBtnStopRecording(GameObject g)
	{
		this.gameObject.SetActive(false);
		BattleMgrBase.GetIns().SubUIOverLayBG.PlayReverse();
	}

	//*****************************************************
	//リタイア
	//*****************************************************
	private void OnBtnSurrender(GameObject g)
	{
		// Uses the immediate BattleEnd, which does no fade of its own, and passes no callback.
		GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage, null);
	}

	//*****************************************************
	//メニューを閉じる
	//*****************************************************
	private void OnBtnCloseMenu(GameObject g)
	{
		this.gameObject.SetActive(false);
		BattleMgrBase.GetIns().SubUIOverLayBG.PlayReverse();
	}
}
