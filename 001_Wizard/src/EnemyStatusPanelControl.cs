/*
 * Drives the opponent's battle HUD: a status panel with deck and graveyard counts, an
 * always-visible variant that also shows hand size, a PP panel, and an EP panel with pip sprites.
 * Start records resting positions in DefaultPosDict, then parks the PP and EP panels off screen
 * and deactivates them. Later show calls slide them back with iTween, and HideUI slides them out
 * again. Count setters only rewrite label text. The EP methods swap sprite names, either at once
 * or inside an InstantVfx returned to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;
using Wizard.Battle;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;
using Wizard;

public class EnemyStatusPanelControl : MonoBehaviour, IStatusPanelControl
{
	/// <summary>
	/// Set only through SetUp; SetEp reads the opponent's evolution flag from it, so SetUp has to
	/// run before SetEp.
	/// </summary>
	private BattleMgrBase _battleMgr;

	#region inspector variables

	#region panel
	[SerializeField]
	private GameObject StatusPanel;		// 対戦相手ステータスパネルそのもの
	[SerializeField]
	private GameObject PPPanel;			// PPパネルそのもの
	[SerializeField]
	private UISprite EpPanel;			// EPパネルそのもの
	
	[SerializeField]
	private GameObject StatusPanelAllwaysDisp;	//常時表示用親オブジェクト	
	#endregion

	#region deck
	[SerializeField]
	private UILabel DeckLabel;			// デッキ数のLabel
	[SerializeField]
	private UILabel GraveLabel;			// 墓地数のLabel
	
	[SerializeField]
	private UISprite DeckIconSprite;			// デッキアイコン
	[SerializeField]
	private UILabel DeckLabelAlwaysDisp;		// デッキ数のLabel
	[SerializeField]
	private UISprite GraveIconSprite;			// 墓地アイコン
	[SerializeField]
	private UILabel GraveLabelAlwaysDisp;		// 墓地数のLabel
	#endregion

	#region pp
	[SerializeField]
	private UILabel PPLabel;			// 現PPLabel
	[SerializeField]
	private UILabel PPLineLabel;		// PP区切り線
	[SerializeField]
	private UILabel PPMaxLabel;			// 最大PP
	#endregion

	#region ep
	[SerializeField]
	private UILabel EpLabel;			// EPLabel
	/// <summary>
	/// Read by index 0 to 2 throughout, so the inspector array needs at least three entries.
	/// </summary>
	[SerializeField]
	private UISprite[] EpList;		// Eplist
	[SerializeField]
	private UISprite EpIcon;
	#endregion
	
	#region hand
	[SerializeField]
	private UILabel HandCountLabel;				// 手札枚数を表示しているラベル
	[SerializeField]
	private UILabel HandCountLabelAlwaysDisp;	// 常時表示
	[SerializeField]
	private UISprite HandCountIconSpriteAlwaysDisp;
	#endregion
	
	#endregion
	
	#region panelconst
	/// <summary>
	/// Height above the resting spot from which the always-visible panel starts its 0.5 second
	/// slide in.
	/// </summary>
	private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET  = 350;
	private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND = 0.5f;
	private readonly Vector3 EP_PANEL_POSITION = new Vector3(235.0f, -90.0f, 0.0f);		// EPパネルの位置
	/// <summary>
	/// Parking spot for the EP panel, 350 units above its shown position, which works out to (235,
	/// 260, 0).
	/// </summary>
	public Vector3 EpPanelOffScreenPosition {
		get {
			return EP_PANEL_POSITION + Vector3.up*350;
		}
	}
	private const float EP_PANEL_OFFSET = 350;
	/// <summary>
	/// Upward distance that parks the PP panel above its stored default position while it is
	/// hidden.
	/// </summary>
	private const float PP_PANEL_OFFSET = 300;
	#endregion
	
	private ParticleSystem[] GaugeShiftEfcChild;		// 変化紋章エフェクト

	private bool isPlayer;
	

	/// <summary>
	/// Filled in Start. ShowStatusPanelAlways, StartPPPanelAnimation, HideUI and
	/// ChangePPPanelParent all index it, so they rely on Start having run.
	/// </summary>
	private IDictionary<string, Vector3> DefaultPosDict;		// 各オブジェクトのデフォルト位置


	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		// For the English and German settings the PP panel's sprite is hidden and the three PP
		// labels move 11 units up; other languages keep the default layout.
		var language = SavedataManager.GetString("LANG_SETTING", "Jpn");
		if (language == Global.LANG_TYPE.Eng.ToString() || language == Global.LANG_TYPE.Ger.ToString())
		{
			PPPanel.transform.Find("PPIcon/PPSprite").gameObject.SetActive(false);
            PPLabel.transform.localPosition += new Vector3(0, 11, 0);
            PPLineLabel.transform.localPosition = PPLineLabel.transform.localPosition + new Vector3(0, 11, 0);
            PPMaxLabel.transform.localPosition = PPMaxLabel.transform.localPosition + new Vector3(0, 11, 0);
		}
		// The PP panel leaves this hierarchy for the battle's 3D container, so from here on its
		// localPosition is relative to that container; the stored PP y is fixed at 460 rather than
		// read back.
		PPPanel.transform.parent = BattleMgrBase.GetIns().Battle3DContainer.transform;
		
		// デフォルトポジション登録
        DefaultPosDict = new Dictionary<string, Vector3>() {
            {"StatusPanel",	StatusPanel.transform.localPosition},
            {"PPPanel",	new Vector3(PPPanel.transform.localPosition.x, 460, PPPanel.transform.localPosition.z)},
            {"StatusPanelAllwaysDisp", StatusPanelAllwaysDisp.transform.localPosition},
	    };
		
		// Labels start at zero until the battle pushes real counts.
		SetPp(0, 0);
		SetDeck(0);
		SetGrave(0);
		
		// 初期状態は隠しとく
		PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + Vector3.up * PP_PANEL_OFFSET;
		EpPanel.transform.localPosition = EpPanelOffScreenPosition;
		// The panels are both moved off screen and deactivated; ShowPpEp reactivates them.
		PPPanel.SetActive(false);
		EpPanel.gameObject.SetActive(false);
		StatusPanelAllwaysDisp.gameObject.SetActive(false);
		
		// Atlas設定
		var canvasList = new List<GameObject> {
			gameObject,
			PPPanel,
			EpPanel.gameObject,
		};

	    // The PP and EP panels are passed alongside this object because the PP panel no longer
	    // sits under it after being reparented.
	    UIManager.GetInstance().AttachAtlas(canvasList, true);
	}
	
	/// <summary>
	/// Re-homes the PP panel and replaces its stored resting position. If an iTween component is on
	/// the panel, the slide in restarts toward the new position; otherwise the panel is just parked
	/// 300 units above it and stays hidden.
	/// </summary>
	public void ChangePPPanelParent(Transform parent, Vector3 position) {
		PPPanel.transform.parent = parent;
		DefaultPosDict["PPPanel"] = position;
		if (PPPanel.GetComponent<iTween>() != null) {
			StartPPPanelAnimation();
		}
		else {
			PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + Vector3.up * PP_PANEL_OFFSET;
		}		
	}

	public void SetUp(BattleMgrBase battleMgr)
	{
		_battleMgr = battleMgr;
	}
	
	/// <summary>
	/// ステータスパネルを画面内に表示させる
	/// </summary>
	public void ShowStatus() {
		// With the always-show option on, the compact panel slides in instead of the regular
		// StatusPanel being activated.
		if (BattlePlayerViewBase.AlwaysShowStatusPanel) {
			ShowStatusPanelAlways();
		} else {
			StatusPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// バトル中にステータスパネルを表示にするかどうか。
	/// </summary>
	public void ShowStatusPanelOnBattle() {
		// Only toggles visibility to match the option, with no slide animation.
		StatusPanelAllwaysDisp.gameObject.SetActive(BattlePlayerViewBase.AlwaysShowStatusPanel);
	}
	
	/// <summary>
	/// ステータスパネルを常時表示状態にする
	/// </summary>
	public void ShowStatusPanelAlways() {
		// Does nothing unless the option is on; otherwise snaps the panel 350 units above its
		// default and eases it down over 0.5 seconds.
		if (BattlePlayerViewBase.AlwaysShowStatusPanel){
			StatusPanelAllwaysDisp.gameObject.SetActive(true);
			// 初期位置はデフォ位置の上に画面外に範囲がいる任意の位置に高速移動
    		var startPosition = DefaultPosDict["StatusPanelAllwaysDisp"] + Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET;
    		StatusPanelAllwaysDisp.transform.localPosition = startPosition;
    		iTween.MoveTo(StatusPanelAllwaysDisp, iTween.Hash(
    			"position", DefaultPosDict["StatusPanelAllwaysDisp"],
    			"time", ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND,
    			"islocal", true,
    			"easetype", iTween.EaseType.easeInOutExpo));
		}
    }
    
    /// <summary>
	/// ステータスパネルを常時表示状態から非表示にする
	/// </summary>
	public void HideStatusPanelAlways() {
		// Deactivates only while the option is on, so with it off an already visible panel is left
		// as it is.
		if (BattlePlayerViewBase.AlwaysShowStatusPanel){
			StatusPanelAllwaysDisp.gameObject.SetActive(false);
		}
    }
    
	/// <summary>
	/// PP、EPのパネルを画面内に表示させる
	/// </summary>
	/// <param name="isPPMax">EPのパネルを小さい表示にするかどうか</param>
	public void ShowPpEp(bool isPPMax) {
		
		// isPPMax true uses the smaller base sprite with two pips and hides the third; false uses
		// the wider base with three pips and flips EpPanel and EpIcon horizontally.
		if (isPPMax) {
			EpIcon.transform.localPosition = new Vector3(-10.5f, -3.6f, 0.0f);
			EpPanel.spriteName = "battle_evo_base_02";
			EpList[0].spriteName = "battle_icon_evo_off_mini";
			EpList[1].spriteName = "battle_icon_evo_off_mini";
			EpList[2].spriteName = "battle_icon_evo_off_mini";
			EpList[0].transform.localPosition = new Vector3(8.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(26.8f, -59.2f, 0.0f);
			EpList[2].gameObject.SetActive(false);
		} 
		else {
			// Negating the current x scale toggles orientation rather than setting it, so the
			// facing after this depends on how the objects already faced.
			EpIcon.transform.localPosition = new Vector3(10f, -3.6f, 0.0f);
			EpPanel.spriteName = "battle_evo_base_01";
			EpList[0].spriteName = "battle_icon_evo_off_mini";
			EpList[1].spriteName = "battle_icon_evo_off_mini";
			EpList[2].spriteName = "battle_icon_evo_off_mini";
			EpList[0].transform.localPosition = new Vector3(15.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(-3.6f, -59.2f, 0.0f);
			EpList[2].transform.localPosition = new Vector3(-22.2f, -59.2f, 0.0f);
            // 逆向き
            EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
            EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
		}
		
		// The PP panel slides in first; the EP panel follows after a 0.1 second delay, both over
		// 0.5 seconds.
		this.StartPPPanelAnimation();
		
		// パネル位置設定
		EpPanel.transform.localPosition = EpPanelOffScreenPosition;
		
		iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
			"position", EP_PANEL_POSITION,
			"time", 0.5f,
			"delay", 0.1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo));
		
		// Activated after the tween is queued; the panel starts from the off-screen spot set just
		// above.
		EpPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Snaps the PP panel 300 units above its stored position, tweens it down over 0.5 seconds and
	/// activates it; used by ShowPpEp and ChangePPPanelParent.
	/// </summary>
	private void StartPPPanelAnimation() {
		// PP用アニメーション
		PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + Vector3.up * PP_PANEL_OFFSET;
		iTween.MoveTo(PPPanel, iTween.Hash(
			"position", DefaultPosDict["PPPanel"],
			"time", 0.5f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo));
		
		PPPanel.SetActive(true);		
	}
	
	/// <summary>
	/// パネルを画面外に消す
	/// </summary>
	public void HideUI() {
		
		// Both panels are only moved back to their parking spots and stay active, so ShowPpEp can
		// slide them in again.
		iTween.MoveTo(PPPanel, iTween.Hash(
			"position", DefaultPosDict["PPPanel"] + Vector3.up * PP_PANEL_OFFSET,
			"time", 0.5f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo));
		
		iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
			"position", EpPanelOffScreenPosition,
			"time", 0.5f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInOutExpo));
	}

	/// <summary>
	/// Writes both the regular and the always-visible deck labels so the two views stay in step.
	/// </summary>
	public void SetDeck(int num) {
		DeckLabel.text = num.ToString();
		DeckLabelAlwaysDisp.text = num.ToString();
	}

	/// <summary>
	/// Same pairing as SetDeck, for the graveyard count.
	/// </summary>
	public void SetGrave(int num) {
		GraveLabel.text = num.ToString();
		GraveLabelAlwaysDisp.text = num.ToString();
	}
	
	/// <summary>
	/// Only the always-visible hand label is written; its text and icon share the colour
	/// ClassInfomationUIBase.GetHandCardCountColor picks for the count.
	/// </summary>
	public void SetHandCount(int num) {
		HandCountLabelAlwaysDisp.text = num.ToString();
		
		var sprite = HandCountIconSpriteAlwaysDisp;
		var color = ClassInfomationUIBase.GetHandCardCountColor(num);
		HandCountLabelAlwaysDisp.color = color;
		sprite.color = color;
	}

	#region SetPp
	// PP用
	public void SetPp(int num, int max) {
		// Only the two numbers change; the separator label keeps its text.
		PPLabel.text = num.ToString();
		PPMaxLabel.text = max.ToString();
	}
	
	public void PlayIncreasePpAnimation(int oldPp, int newPp) {
	}
	#endregion
	
	#region SetEP
	/// <summary>
	/// evo above 0 shows that number on EpLabel with the off icon and returns before the pips are
	/// touched. Otherwise the icon follows _battleMgr.BattleEnemy.NowTurnEvol, then pips below cnt
	/// are lit: cnt 2 lights pips 0 and 1 and turns pip 2 off.
	/// </summary>
	public void SetEp(int evo, int cnt) {
		if (evo > 0)
		{
		    EpIcon.spriteName = "battle_icon_evo_off";
			EpLabel.gameObject.SetActive(true);
			EpLabel.text = evo.ToString();
			return;
		} else {	
			if (_battleMgr.BattleEnemy.NowTurnEvol) {
	            EpIcon.spriteName = "battle_icon_evo_on";
				EpLabel.gameObject.SetActive(false);
			}
			else{
				EpIcon.spriteName = "battle_icon_evo_off";	
				EpLabel.gameObject.SetActive(false);
			}
		}

		// EPのPanelの表示制御
		for(int i = 0; i < 3; i++)
		{
            // Pips hidden by the two-pip layout are skipped and keep their previous sprite.
            if (EpList[i] != null && EpList[i].gameObject.activeSelf)
            {
                if (i < cnt)
                {
                    EpList[i].spriteName = "battle_icon_evo_on_mini";
                }
                else
                {
                    EpList[i].spriteName = "battle_icon_evo_off_mini";
                }
            }
		}
		
		// アイコンも状況に応じて表示を変える
		if (cnt <= 0) {
		    // A count of zero or less forces the off icon, overriding the NowTurnEvol choice made
		    // above.
		    EpIcon.spriteName = "battle_icon_evo_off";
		}
		
    }
    
    /// <summary>
    /// The returned vfx switches to the three-pip layout used by ShowPpEp(false), reactivates the
    /// third pip and negates the x scale of EpPanel and EpIcon once more.
    /// </summary>
    public VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp) {
        return InstantVfx.Create(() => {
            EpPanel.spriteName = "battle_evo_base_01";
			EpIcon.transform.localPosition = new Vector3(10, -3.6f, 0.0f);
			EpList[0].transform.localPosition = new Vector3(15.1f, -59.2f, 0.0f);
			EpList[1].transform.localPosition = new Vector3(-3.6f, -59.2f, 0.0f);
			EpList[2].transform.localPosition = new Vector3(-22.2f, -59.2f, 0.0f);
			EpList[2].gameObject.SetActive(true);
            EpPanel.transform.localScale = new Vector3(-EpPanel.transform.localScale.x, EpPanel.transform.localScale.y, EpPanel.transform.localScale.z);
            EpIcon.transform.localScale = new Vector3(-EpIcon.transform.localScale.x, EpIcon.transform.localScale.y, EpIcon.transform.localScale.z);
        });
    }
    
    public VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp) {
        return InstantVfx.Create(() => {
            // Plays an effect on each newly usable pip, from oldUsableEpAmount up to but not
            // including old plus gained: old 1, gained 2 plays on pips 1 and 2. That sum must not
            // exceed EpList's length.
            for (var i = oldUsableEpAmount; i < oldUsableEpAmount + amountOfUsableEpGained; ++i) {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_5, EpList[i].transform.position, null);
            }
        });
    }
    
    public VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int usedEp) {
        return InstantVfx.Create(() => {
            // The sound plays once per call. The lower bound is clamped at 0: old 2, used 3 gives
            // min 0, so effects play on pips 0 and 1.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_UI_EP_6);
            var min = Mathf.Max(oldUsableEpAmount - usedEp, 0);
            var effectMgr = GameMgr.GetIns().GetEffectMgr();
            for (var i = min; i < oldUsableEpAmount; ++i) {
                effectMgr.Start(EffectMgr.EffectType.CMN_UI_EP_6, EpList[i].transform.position, null);
            }
        });
    }
	#endregion
	#region SetColor
	// 進化前後のStatusPanelの色を変える処理
	//--引数1:変更後の色
	//--引数2:色の変更に掛かる時間
	public void ChangeColor (Color color,float time){
		// Only the regular panel and its deck and graveyard labels and icons are tweened; the
		// always-visible copies keep their colour.
		TweenColor.Begin (StatusPanel,time,color);
		TweenColor.Begin (DeckLabel.gameObject,time,color);
		TweenColor.Begin (GraveLabel.gameObject,time,color);
		TweenColor.Begin (DeckIconSprite.gameObject,time,color);
		TweenColor.Begin (GraveIconSprite.gameObject,time,color);
	}

	#endregion
	
	public Transform GetClassInfoAnchor() {
		// Transform.Find returns null when no child named AnchorTR exists.
		return gameObject.transform.Find("AnchorTR");
	}
	public GameObject GetPPPanel() {
		return PPPanel;
	}
	
	public GameObject GetEPIcon() {
		return EpIcon.gameObject;
	}
}
