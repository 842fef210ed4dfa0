/*
 * Builds the top video-sharing dialog from BTN_SETTING, a table indexed by ButtonType. Start sets
 * each button's visibility, local position and label from its row, then attaches one click handler
 * per button. Upload and watch show a loading indicator and run their work after DELAY_PLAY_SEC
 * through a coroutine, which then closes the loading indicator and the parent dialog. The two
 * settings buttons close the parent at once and open the matching settings dialog, titled with the
 * same text key as their button. SetParent must be called before any click, since every handler
 * closes _parent.
 */
using UnityEngine;
using System;
using Wizard;
using Wizard.Dialog.Setting;

// 動画共有設定のトップダイアログ
public class VideoHostingSettingRoot : MonoBehaviour
{
	/// <summary>
	/// Member order is the index into _button, _buttonLabel and BTN_SETTING, and Max is their
	/// shared count, so reordering members moves buttons and labels.
	/// </summary>
	enum ButtonType
	{
		RecordUpload,
		RecordWatch,
		RecordSetting,
		PublishSetting,

		Max
	}

	struct ButtonSetting
	{
		public bool _isUse;
		public Vector3 _pos;
		public string _textKey;

		public ButtonSetting( bool isUse, Vector3 pos, string textKey )
		{
			_isUse = isUse;
			_pos = pos;
			_textKey = textKey;
		}
	}

	/// <summary>
	/// Seconds between showing the loading indicator and starting the upload or watch work.
	/// </summary>
	const float DELAY_PLAY_SEC = 0.3f;

  private DialogBase _parent;
	[SerializeField]
  private UIButton[] _button = new UIButton[(int)ButtonType.Max];
	[SerializeField]
  private UILabel[] _buttonLabel = new UILabel[(int)ButtonType.Max];

	// ボタンサイズ、位置などの設定
	static readonly ButtonSetting[] BTN_SETTING = new ButtonSetting[]
  {
		new ButtonSetting( true, new Vector3( -150f, 40f, 0f ), "VideoHosting_0004" ),	// 他動画をアップロードする
		new ButtonSetting( true, new Vector3( 150f, 40f, 0f ), "VideoHosting_0005" ),	// 他動画をみる（新機能）
		new ButtonSetting( true, new Vector3( -150f, -40f, 0f ), "VideoHosting_0002" ),	// 録画設定
		new ButtonSetting( true, new Vector3( 150f, -40f, 0f ), "VideoHosting_0003" ),		// 投稿設定
  };

	void Start()
	{
		SystemText text = Data.SystemText;
		
		bool isUse = false;
		Vector3 pos = Vector3.zero;
		string textKey = string.Empty;

		// For example, i = 2 is RecordSetting, so that button moves to (-150, -40) and gets the
		// text for VideoHosting_0002.
		for( int i = 0 ; i < (int)ButtonType.Max ; ++i )
		{
			isUse = BTN_SETTING[i]._isUse;
			pos = BTN_SETTING[i]._pos;
			textKey = BTN_SETTING[i]._textKey;
			
			_button[i].gameObject.SetActive( isUse );
			
			_button[i].transform.localPosition = pos;
			
			// An empty key gives an empty label instead of a text lookup.
			_buttonLabel[i].text = ( textKey.Length == 0 ) ? string.Empty : text.Get( textKey );
		}

		_button[(int)ButtonType.RecordUpload].onClick.Add( new EventDelegate( _OnClickButtonRecordUpload ) );
		_button[(int)ButtonType.RecordSetting].onClick.Add( new EventDelegate( _OnClickButtonRecordSetting ) );
		_button[(int)ButtonType.RecordWatch].onClick.Add( new EventDelegate( _OnClickButtonRecordWatch ) );
		_button[(int)ButtonType.PublishSetting].onClick.Add( new EventDelegate( _OnClickButtonPublishSetting ) );
  }

  void OnDestroy()
  {
  }

  public void SetParent( DialogBase parent )
  {
    _parent = parent;
  }

	// -------------------------------
	// private methods.
	
	// 録画アップロードメソッド
	void _DelayUploadRecording()
	{
		// Closes the loading indicator opened by the click handler before the work runs.
		UIManager.GetInstance().closeInSceneCenterLoading( true, false );
		
		VideoHostingUtil.UploadRecordingAndSoundMute();

		_parent.Close();
	}

	// 録画視聴メソッド
	void _DelayWatchRecording()
	{
		UIManager.GetInstance().closeInSceneCenterLoading( true, false );

		VideoHostingManager.instance.WatchRecording();

		_parent.Close();
	}

	// 録画アップロードボタンが押された
	void _OnClickButtonRecordUpload()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		UIManager.GetInstance().createInSceneCenterLoading( false, false, true );
		// The coroutine runs on this MonoBehaviour, passing the delay and _DelayUploadRecording to
		// Timer.DelayMethod.
		StartCoroutine( Timer.DelayMethod( DELAY_PLAY_SEC, _DelayUploadRecording ) );
	}

	// 録画視聴ボタンが押された
	void _OnClickButtonRecordWatch()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		UIManager.GetInstance().createInSceneCenterLoading( false, false, true );
		StartCoroutine( Timer.DelayMethod( DELAY_PLAY_SEC, _DelayWatchRecording ) );
	}

	// 録画設定ボタンが押された
	void _OnClickButtonRecordSetting()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		// The parent closes first, then the settings dialog opens with the same text key its
		// button shows.
		_parent.Close();

		var dialog = UIManager.GetInstance().createSetting( SettingBase.Type.VIDEOHOSTING_SETTING_RECORD );
		dialog.SetTitleLabel( Data.SystemText.Get( "VideoHosting_0002" ) );
	}

	// 投稿設定ボタンが押された
	void _OnClickButtonPublishSetting()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );
		
		_parent.Close();

		var dialog = UIManager.GetInstance().createSetting( SettingBase.Type.VIDEOHOSTING_SETTING_PUBLISH );
		dialog.SetTitleLabel( Data.SystemText.Get( "VideoHosting_0003" ) );
	}
}
