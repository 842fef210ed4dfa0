/*
 * Shows an agreement dialog inside a DialogBase whose first button stays disabled until the agree
 * toggle is on. Start wires the toggle and three buttons and fills the labels from system text,
 * and SetParent must then be given the host dialog, which disables that button and subscribes the
 * OK and close handlers. Each toggle change copies the toggle value into _isNicoNicoAgree and
 * re-enables or disables the button. OK with agreement stores the agreement option, checks the
 * video-sharing first tips and opens the video-hosting settings. Two link buttons open URL
 * windows.
 */
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;

// ニコニコ実況ご利用についてダイアログ
public class VideoHostingNicoNicoNotification : MonoBehaviour
{
	[SerializeField]
  private UIToggle _toggleAgree;
  [SerializeField]
  private UIButton _buttonNicoNico;
  [SerializeField]
  private UIButton _buttonNicoNama;
  [SerializeField]
  private UIButton _buttonAgree;
  [SerializeField]
  private UILabel _buttonLabelNicoNico;
	[SerializeField]
	private UILabel _buttonLabelNicoNama;
	[SerializeField]
	private UILabel _buttonLabelAgree;
	[SerializeField]
  private UILabel _labelDialogBody;
  DialogBase _parent;
	bool _isNicoNicoAgree = false;
	
  void Start()
  {
    var text = Data.SystemText;

		_toggleAgree.onChange.Add( new EventDelegate( OnClickNicoNicoNotificationAgree ) );
		_buttonNicoNico.onClick.Add( new EventDelegate( OnClickNicoNico ) );
		_buttonNicoNama.onClick.Add( new EventDelegate( OnClickNicoNama ) );
		_buttonAgree.onClick.Add( new EventDelegate( OnClickNicoNicoNotificationAgreeButton ) );
		_buttonLabelNicoNico.text = text.Get( "VideoHosting_0034" );
		_buttonLabelNicoNama.text = text.Get( "VideoHosting_0035" );
		_buttonLabelAgree.text = text.Get( "Title_0015" );
		_labelDialogBody.text = text.Get( "VideoHosting_0036" );
  }

  public void SetParent( DialogBase parent )
  {
    _parent = parent;
		// The first flag starts true, and OnClickNicoNicoNotificationAgree passes
		// !_isNicoNicoAgree in the same slot, so only the toggle can enable it.
		_parent.SetButtonDisable( true, false, false, false );
		_parent.onPushButton1 += OnClickNicoNicoNotificationOK;
		_parent.onPushButton2 += OnNotificationClose;
  }
	
	void OnClickNicoNico()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		UIManager.GetInstance().CreateOpenURLWindow( UIManager.UrlType.NICONICO );
	}
	
	void OnClickNicoNama()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		UIManager.GetInstance().CreateOpenURLWindow( UIManager.UrlType.NICONICO_PUBLISH );
	}

	void OnClickNicoNicoNotificationAgree()
	{
		// UIToggle.current is the toggle raising this onChange, so the flag always mirrors its
		// value.
		_isNicoNicoAgree = UIToggle.current.value;
		_parent.SetButtonDisable( !_isNicoNicoAgree, false, false, false );
	}
	
	void OnClickNicoNicoNotificationAgreeButton()
	{
		// Only chooses a decide or cancel sound from the flag and changes no state.
		GameMgr.GetIns().GetSoundMgr().PlaySe( _isNicoNicoAgree ? Se.TYPE.SYS_BTN_DECIDE : Se.TYPE.SYS_BTN_CANCEL );
	}

	public void OnClickNicoNicoNotificationOK()
	{
		// Without agreement OK does nothing here, so nothing is saved and no settings dialog
		// opens.
		if( _isNicoNicoAgree )
		{
			VideoHostingUtil.SetOptionFlagFromPlayerPrefs( VideoHostingUtil.Option.NicoNicoNotificationAgreement, true );

			UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.VideoSharing );

			VideoHostingUtil.CreateVideoHostingSetting();
		}
	}

	public void OnNotificationClose()
	{
		_parent = null;
	}
}
