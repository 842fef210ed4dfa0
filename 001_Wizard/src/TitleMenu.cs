/*
 * Wires the title screen's cache-clear, info, support and quit buttons in Start and fills their
 * labels from system text keys. Each of the first three handlers plays the common button sound
 * before opening its UI. The cache-clear handler only builds a medium confirmation dialog. It
 * names ParentObject and the message "ClearCache" as the dialog's return target, so that object
 * has to handle the actual clearing.
 */
using UnityEngine;
using Wizard;

public class TitleMenu : MonoBehaviour
{
	[SerializeField]
	protected UIButton BtnCacheClear;

	[SerializeField]
	protected UILabel CacheClearLabel;

	[SerializeField]
	protected UIButton BtnNewInfo;

	[SerializeField]
	protected UILabel NewInfoLabel;

	[SerializeField]
	protected UIButton BtnCs;

	[SerializeField]
	protected UILabel CsLabel;

	public GameObject ParentObject;

	/// <summary>
	/// Holds the latest cache-clear dialog, and each press replaces the reference.
	/// </summary>
	private DialogBase dia;

	[SerializeField]
	protected UIButton _quitBtn;

	private void Start()
	{
		SystemText systemText = Data.SystemText;
		this.CacheClearLabel.text = systemText.Get("Title_0007");
		this.NewInfoLabel.text = systemText.Get("Common_0036");
		this.CsLabel.text = systemText.Get("OtherTop_0007");
		EventDelegate.Add(this.BtnCacheClear.onClick, new EventDelegate.Callback(this.ShowCacheClearInfo));
		EventDelegate.Add(this.BtnNewInfo.onClick, new EventDelegate.Callback(this.ShowWebViewInfo));
		EventDelegate.Add(this.BtnCs.onClick, new EventDelegate.Callback(this.ShowFAQInfo));
		this._quitBtn.gameObject.SetActive(true);
		// The quit button is forced active here. Unlike the other handlers, it quits without
		// playing the button sound.
		EventDelegate.Add(this._quitBtn.onClick, () => Application.Quit());
	}

	public void ShowWebViewInfo()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, -1);
		UIManager.GetInstance().OpenWebView(UIManager.WebViewType.INFO, null, null);
	}

	private void ShowFAQInfo()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, -1);
		UIManager.GetInstance().CreateSupportDialog(null);
	}

	private void ShowCacheClearInfo()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON, -1);
		SystemText systemText = Data.SystemText;
		this.dia = UIManager.GetInstance().CreateDialogClose(false);
		this.dia.SetSize(DialogBase.Size.M);
		this.dia.SetTitleLabel(systemText.Get("Title_0007"));
		this.dia.SetText(systemText.Get("Title_0008"), false);
		this.dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		this.dia.SetButtonText(systemText.Get("Dia_Title_001_Button"), null, null);
		this.dia.SetReturnMsg(this.ParentObject, "ClearCache", string.Empty, string.Empty, string.Empty);
		// Panel depth 3000 makes the dialog draw above NGUI panels with a lower depth.
		this.dia.SetPanelDepth(3000);
	}
}
