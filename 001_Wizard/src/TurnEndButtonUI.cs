/*
 * Drives the turn-end button on the battle screen: whether it is enabled, its sprite and title
 * text, its pulsing frame effect, and a shake that grows as time runs short. ShowBtn is the main
 * entry. It sets the enabled state first, then the label, then the sprite and text, and decides on
 * the pulse last, because EnableEndTurnPulsateEffect reads the enabled state and label visibility
 * set just before it. The view mode (normal, watch or replay) is read from GameMgr on every use.
 */
using UnityEngine;
using static Wizard.Data;

public class TurnEndButtonUI : UIBase
{
	private const int TITLELABEL_FONTSIZE_NORMAL = 28;
	private const int TITLELABEL_FONTSIZE_WATCH = 25;
	private const int HIDE_X_VALUE = 200;
	private const string SPRITE_NAME_BLUE = "battle_btn_turnend_off"; //青字ターンエンドボタン画像名
	private const string SPRITE_NAME_BLUE_WATCH = "battle_btn_turnend_owner"; //青字ターンエンドボタン画像名
	private const string SPRITE_NAME_RED = "battle_btn_turnend_red"; //赤字ターンエンドボタン画像名
	private const string SPRITE_NAME_RED_WATCH = "battle_btn_turnend_guest"; //赤字ターンエンドボタン画像名

	[SerializeField]
	private GameObject BtnMain;

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UISprite TurnEndButtonImg; //ターンエンドボタン画像

	[SerializeField]
	private UIButton TurnEndButtonButton; //ターンエンドボタン

	/// <summary>
	/// Both ShowBtn and EnableButton check this, so while it is set the button cannot be enabled
	/// through either path.
	/// </summary>
	public bool _isButtonForcedOff = false; //ボタンを強制的におしてませんになる
	private Vector3 _defPos;
	private bool _isSettingDefPost = false;
	/// <summary>
	/// When set, ChangeButtonView leaves the sprite and text unchanged, and EnableButton refuses to
	/// enable the button.
	/// </summary>
	public bool _isChangeViewLock; //ターンエンドボタン表示を無効にする
	public bool GetEnableLabel => TitleLabel.gameObject.activeSelf;
    private ViewType ActiveView
    {
        get
        {
            // Replay is checked first, so a battle flagged as both replay and watch is treated as
            // replay.
            return GameMgr.GetIns().IsReplayBattle ? ViewType.Replay : GameMgr.GetIns().IsWatchBattle ? ViewType.Watch : ViewType.Normal;
        }
    }
    public enum ViewType { Normal, Watch, Replay }

    public void StartTurnEndCountdown() //タイマー開始関数
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ACTUVATE_TURNEND_BUTTON);
		gameObject.SetActive(true);
		ShowBtn();
	}

	public void ShowBtn(bool canPlayerEndTurnImmediately = false)
	{
		var player = BattleMgrBase.GetIns().BattlePlayer;

		//エフェクト中は見えてはならないため抜ける
		if (player.IsTurnStartEffectNotFinished || player.Class.IsDead)
		{
			return;
		}

		if (_isButtonForcedOff)
		{
			DisableButton();
		}
		else
		{
			EnableButton();
		}

		bool isMyTurn = player.IsSelfTurn;

		// BtnMain is only switched on here, never off, so on the opponent's turn it keeps whatever
		// state it already had.
		if (isMyTurn)
		{
			BtnMain.SetActive(true);
		}

        TitleLabel.gameObject.SetActive(ActiveView == ViewType.Watch || isMyTurn);

		ChangeButtonView(isMyTurn);

		if (canPlayerEndTurnImmediately)
		{
			EnableEndTurnPulsateEffect();
		}
		else
		{
			DisableEndTurnPulsateEffect();
		}
    }

	//完全に非表示する
	public void HideBtn()
	{
		if (ActiveView == ViewType.Normal)
		{
			TitleLabel.gameObject.SetActive(false);
		}

		DisableButton();
		DisableEndTurnPulsateEffect();
    }

	//隠す演出
	public void HideAnimation()
	{
		// Slides BtnMain HIDE_X_VALUE local units to the right of where it is now, over half a
		// second.
		iTween.MoveTo(BtnMain, iTween.Hash("position", BtnMain.transform.localPosition + Vector3.right * HIDE_X_VALUE, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
    }

    public void ChangeButtonView(bool isMyTurn)
	{
		if (_isChangeViewLock)
		{
			return;
		}

		ChangeSpriteOnTurn(isMyTurn);

		ChangeTitleLabelOnTurn(isMyTurn);
	}

	//ターンエンドボタン画像の変更をおこなう
	private void ChangeSpriteOnTurn(bool isMyTurn)
	{
		var spriteName = string.Empty;
		if (ActiveView == ViewType.Normal)
		{
			spriteName = isMyTurn ? SPRITE_NAME_BLUE : SPRITE_NAME_RED;
		}
		else
		{
			spriteName = isMyTurn ? SPRITE_NAME_BLUE_WATCH : SPRITE_NAME_RED_WATCH;
		}
		TurnEndButtonImg.spriteName = spriteName;
		// Watch and Replay both use the _WATCH sprites; the same name is set as the button's
		// normal sprite so its idle state matches.
		TurnEndButtonButton.normalSprite = spriteName;
	}

	//テキスト表示を切り替える
	private void ChangeTitleLabelOnTurn(bool isMyTurn)
	{
		var systemText = string.Empty;

		int fontSize = TITLELABEL_FONTSIZE_NORMAL;
		if (ActiveView == ViewType.Normal && isMyTurn)
		{
			systemText = "Battle_0109";
			fontSize = TITLELABEL_FONTSIZE_NORMAL;
		}
		else if (ActiveView == ViewType.Normal && !isMyTurn)
		{
			systemText = string.Empty;
			fontSize = TITLELABEL_FONTSIZE_NORMAL;
		}
		else if (ActiveView == ViewType.Replay)
		{
			// Replay leaves systemText empty, so the final else below clears the text again and
			// resets the font size.
			TitleLabel.text = string.Empty;
			fontSize = TITLELABEL_FONTSIZE_NORMAL;
		}
		else
		{
			systemText = isMyTurn ? "Battle_0468" : "Battle_0469";
			fontSize = TITLELABEL_FONTSIZE_WATCH;
		}

		if (!string.IsNullOrEmpty(systemText))
		{
			TitleLabel.text = SystemText.Get(systemText);
			TitleLabel.fontSize = fontSize;
		}
		else
		{
			TitleLabel.text = string.Empty;
			TitleLabel.fontSize = TITLELABEL_FONTSIZE_NORMAL;
		}
	}

	public void EnableButton()
	{
		if(!BattleMgrBase.GetIns().BattlePlayer.IsSelfTurn || _isButtonForcedOff || _isChangeViewLock)
		{
			return;
		}

		TurnEndButtonButton.isEnabled = true;
	}

	public void DisableButton()
	{
		TurnEndButtonButton.isEnabled = false;
	}

	public void EnableEndTurnPulsateEffect()
	{
		// All four conditions must hold: the button is enabled, the label is visible, this object
		// is active, and the view is not Watch. Otherwise the call does nothing.
		if (TurnEndButtonButton.isEnabled && GetEnableLabel && gameObject.activeSelf && ActiveView != ViewType.Watch)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FRAME_BTN_1, GetBtnPosition(), null);
		}
	}

	public void DisableEndTurnPulsateEffect()
	{
		GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_FRAME_BTN_1);
	}

	public Vector3 GetBtnPosition()
	{
		return BtnMain.transform.position;
	}

	public void SettingTimer(float second, float maxSecond, bool isRed)
	{
		if (!isRed)
		{
			if (!_isSettingDefPost)
			{
				// The rest position is captured once, on the first non-red call, and every later
				// non-red call restores it to undo any shake.
				_defPos = BtnMain.transform.localPosition;
				_isSettingDefPost = true;
			}
			BtnMain.transform.localPosition = _defPos;
		}
		else
		{
			// The shake range grows as time drops. With second = 15 the width is 5, so each axis
			// is offset by roughly -2.5 to 2.5 around _defPos.
			float width = 20f - second;
			BtnMain.transform.localPosition = new Vector3(width * UnityEngine.Random.value - width * 0.5f, width * UnityEngine.Random.value - width * 0.5f, 0) + _defPos;
		}
	}

	public void Recovery()
	{
		// Turning BtnMain off and on again makes Unity run OnDisable and OnEnable on its
		// components.
		BtnMain.SetActive(false);
		BtnMain.SetActive(true);
    }

    public GameObject GetTurnEndButton()
    {
        return TurnEndButtonButton.gameObject;
    }
}
