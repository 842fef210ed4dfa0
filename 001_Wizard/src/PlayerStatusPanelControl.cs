/*
 * Drives one player's battle status HUD built from NGUI sprites and labels: deck, graveyard and
 * hand counts, the PP gauge and the EP gauge. Start records the panels' resting positions in
 * DefaultPosDict, then resets the values and parks the PP and EP panels off screen and inactive.
 * ShowPpEp and HideUI slide those panels in and out with iTween, while the Set methods update the
 * numbers and icons. SetPp keeps the last PP count so it can play effects only on slots that
 * changed. SetUp must supply the battle manager before SetEp runs with zero evolutions, and the EP
 * Play methods return deferred InstantVfx objects instead of acting at once.
 */
using UnityEngine;
using System.Collections;
using Wizard.Battle.View;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;
using Wizard;

public class PlayerStatusPanelControl : MonoBehaviour,IStatusPanelControl
{
    /// <summary>
    /// Cached from GameMgr in Start; SetPp and PlayIncreasePpAnimation start their UI effects
    /// through it.
    /// </summary>
    private EffectMgr m_EfcMgrIns;
    /// <summary>
    /// Set only by SetUp; SetEp reads BattlePlayer.NowTurnEvol from it.
    /// </summary>
    private BattleMgrBase _battleMgr;


    [SerializeField]
    private GameObject StatusPanel;

    [SerializeField]
    private GameObject PPPanel;

    [SerializeField]
    private GameObject StatusPanelAllwaysDisp;

    [SerializeField]
    private UISprite EpPanel;

    [SerializeField]
    private UISprite DeckIconSprite;

    [SerializeField]
    private UISprite GraveIconSprite;

    [SerializeField]
    private UILabel DeckLabel;

    [SerializeField]
    private UILabel DeckLabelAlwaysDisp;

    [SerializeField]
    private UILabel GraveLabel;

    [SerializeField]
    private UILabel GraveLabelAlwaysDisp;

    [SerializeField]
    private UILabel PPLabel;

    [SerializeField]
    private UILabel PPLineLabel;

    [SerializeField]
    private UILabel PPMaxLabel;

    [SerializeField]
    private UISprite[] PPList;


    [SerializeField]
    private UILabel EpLabel;

    [SerializeField]
    private UISprite[] EpList;

    [SerializeField]
    private UISprite EpIcon;

    [SerializeField]
    private UILabel HandCountLabel;

    [SerializeField]
    private UILabel HandCountLabelAlwaysDisp;

    [SerializeField]
    private UISprite HandCountIconSpriteAlwaysDisp;

    [SerializeField]
    private GameObject ClassInfoMation;

    /// <summary>
    /// 手札、山札、PP、EPの常時表示用ステータスパネルがスライドインしてくるオフセット。
    /// 0のとき常時表示ステータスパネルのY座標（手札、山札、PP、EP）と同じ位置になる。
    /// 値が大きいほど、下から上に持ち上げるアニメーションを長くとる
    /// </summary>
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET = 350;
    /// <summary>
    /// 手札、山札、PP、EPの常時表示用ステータスパネルがスライドインする速度（秒）
    /// 値が大きいほどゆっくりスライドインしてくる
    /// </summary>
    private const float ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND = 0.5f;

    private const int HIDE_X_VALUE = 310;
    /// <summary>
    /// true : そのプレイヤー情報が自分のものか
    /// false ; そのプレイヤー情報が相手のものか
    /// </summary>
    private bool isPlayer;

    /// <summary>
    /// Resting local positions keyed by panel name, filled in Start; the slide animations and
    /// EpPanelOffScreenPosition read it, so they only work after Start has run.
    /// </summary>
    private IDictionary<string, Vector3> DefaultPosDict;

    /// <summary>
    /// 減少していったPP数を格納する
    /// </summary>
    private int m_beforePpNum;

    /// <summary>
    /// PPのラベルの座標
    /// </summary>
    public Vector3 PPLabelPosition
    {
        // World position, not local; gives Vector3.zero when no label is assigned.
        get
        {
            if (PPLabel != null)
            {
                return PPLabel.transform.position;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    /// <summary>
    /// EP画面外座標
    /// </summary>
    public Vector3 EpPanelOffScreenPosition {
        get {
            // The EP rest position comes from Global.EP_PANEL_POSITION_PLAYER, not from the scene,
            // so the panel returns there even if it was placed elsewhere in the editor.
            Vector3 defaultLocalPos = DefaultPosDict["EpPanel"];
            // Off screen means 300 units below the rest position and 50 units further along z;
            // ShowPpEp starts here and HideUI returns here.
            Vector3 offset = Vector3.down * 300.0f + Vector3.forward * 50.0f;
            return defaultLocalPos + offset;
        }
    }

    // =========================================
    // unity function
    // =========================================

    //初期化
    void Start()
    {
        
        string lang = Cute.Toolbox.SavedataManager.GetString("LANG_SETTING", "Jpn");
        // For the Eng and Ger language settings, the sprite under PPIcon/PPSprite is hidden and
        // the three PP labels move up 11 units together so they keep their spacing.
        if (lang == Global.LANG_TYPE.Eng.ToString() || lang == Global.LANG_TYPE.Ger.ToString())
        {
           
            PPPanel.transform.Find("PPIcon/PPSprite").gameObject.SetActive(false);
            Vector3 offset = new Vector3(0.0f, 11.0f, 0.0f);
            PPLabel.transform.localPosition += offset;
            PPLineLabel.transform.localPosition += offset;
            PPMaxLabel.transform.localPosition += offset;
        }

        m_EfcMgrIns = GameMgr.GetIns().GetEffectMgr();

        // Positions must be captured before anything below moves the panels, or the off-screen
        // positions would be stored as rest positions.
        this.DefaultPosDict = new Dictionary<string, Vector3>();
        this.DefaultPosDict["StatusPanel"] = this.StatusPanel.transform.localPosition;
        this.DefaultPosDict["PPPanel"] = this.PPPanel.transform.localPosition;
        this.DefaultPosDict["EpPanel"] = Global.EP_PANEL_POSITION_PLAYER;
        this.DefaultPosDict["StatusPanelAllwaysDisp"] = this.StatusPanelAllwaysDisp.transform.localPosition;

        // Reset before SetPp so the first real SetPp treats every lit slot as newly lit and plays
        // its effect.
        m_beforePpNum = 0;

        // パネルの値を初期化する
        SetPp(0, 0);
        // With max 0 this SetPp call plays no effects; it sets every PP slot's alpha to 0 and both
        // PP labels to "0".
        SetDeck(0);
        SetGrave(0);

        // 画面外に隠す
        PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.right * 300.0f);
        // 画面外に隠す
        EpPanel.transform.localPosition = EpPanelOffScreenPosition;
        // パネルを消す
        PPPanel.SetActive(false);
        EpPanel.gameObject.SetActive(false);
        StatusPanelAllwaysDisp.gameObject.SetActive(false);

        // This object, PPPanel and EpPanel are handed to UIManager.AttachAtlas as one list.
        List<GameObject> list = new List<GameObject>();
        list.Add(gameObject);
        list.Add(PPPanel);
        list.Add(EpPanel.gameObject);
        UIManager.GetInstance().AttachAtlas(list, true);
    }

    public void SetUp(BattleMgrBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    /// <summary>
    /// ステータスを画面に表示する
    /// </summary>
    public void ShowStatus()
    {
        // With the always-display setting on, the compact panel slides in; otherwise the full
        // StatusPanel is shown at once with no animation.
        if (BattlePlayerViewBase.AlwaysShowStatusPanel)
        {
            ShowStatusPanelAlways();
        }
        else
        {
            StatusPanel.SetActive(true);
        }
    }

    public void ShowStatusPanelOnBattle()
    {

        // Sets visibility straight from the setting, with no slide-in.
        StatusPanelAllwaysDisp.gameObject.SetActive(BattlePlayerViewBase.AlwaysShowStatusPanel);
    }

    //画面にステータスを常時表示
    public void ShowStatusPanelAlways()
    {
        if (BattlePlayerViewBase.AlwaysShowStatusPanel)
        {
            // 表示する常時ステータスパネルを有効化
            StatusPanelAllwaysDisp.gameObject.SetActive(true);

            // The panel starts 350 units below its rest position and eases up to it over 0.5
            // seconds.
            Vector3 basePos = this.DefaultPosDict["StatusPanelAllwaysDisp"];
            Vector3 startPos = basePos - Vector3.up * ALWAYS_STATUS_PANEL_SHOW_ANIMATION_OFFSET;
            StatusPanelAllwaysDisp.transform.localPosition = startPos;

            iTween.MoveTo(StatusPanelAllwaysDisp, iTween.Hash(
                   "position", basePos,
                   "time", ALWAYS_STATUS_PANEL_SHOW_ANIMATION_SECOND,
                   "islocal", true,
                   "easetype", iTween.EaseType.easeInOutExpo));
        }
    }

    public void HideStatusPanelAlways()
    {
        if (BattlePlayerViewBase.AlwaysShowStatusPanel)
        {
            StatusPanelAllwaysDisp.gameObject.SetActive(false);//常時ステータスパネルを無効化
        }
    }

    /// <summary>
    /// パネルを画面に持ってくる
    /// </summary>
    /// <param name="isPPMax">パネルを最大PP用のデザインにするか</param>
    public void ShowPpEp(bool isPPMax)
    {

        // The max-PP design fits two EP slots: the third is hidden, the other two move, and the
        // panel and icon are mirrored.
        if (isPPMax)
        {
            EpIcon.transform.localPosition = new Vector3(-10.7f, 58.0f, 0.0f);

            EpPanel.spriteName = "battle_evo_base_02";

            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";

            EpList[0].transform.localPosition = new Vector3(-2.0f, -0.8f, 0.0f);
            EpList[1].transform.localPosition = new Vector3(-20.4f, -0.8f, 0.0f);
            EpList[2].gameObject.SetActive(false);

            // Negating x flips whatever mirroring is current; PlayIncreaseMaxEpAnimation negates
            // it again when it restores the three-slot layout.
            EpPanel.transform.localScale = new Vector3(
                -EpPanel.transform.localScale.x,
                EpPanel.transform.localScale.y,
                EpPanel.transform.localScale.z);
            EpIcon.transform.localScale = new Vector3(
                -EpIcon.transform.localScale.x,
                EpIcon.transform.localScale.y,
                EpIcon.transform.localScale.z);
        }
        else
        {
            EpIcon.transform.localPosition = new Vector3(9.6f, 58.0f, 0.0f);

            this.EpPanel.spriteName = "battle_evo_base_01";

            EpList[0].spriteName = "battle_icon_evo_off_mini";
            EpList[1].spriteName = "battle_icon_evo_off_mini";
            EpList[2].spriteName = "battle_icon_evo_off_mini";

            EpList[0].transform.localPosition = new Vector3(-9.0f, -0.8f, 0.0f);
            EpList[1].transform.localPosition = new Vector3(9.5f, -0.8f, 0.0f);
            EpList[2].transform.localPosition = new Vector3(28.3f, -0.8f, 0.0f);
        }

        // Both panels snap off screen first so every call slides in from the same start, even if a
        // slide was still running.
        this.PPPanel.transform.localPosition = DefaultPosDict["PPPanel"] + (Vector3.right * 300.0f);
        this.EpPanel.transform.localPosition = EpPanelOffScreenPosition;

        // 初期位置まで持ってくる。
        iTween.MoveTo(
            PPPanel,
            iTween.Hash("position", DefaultPosDict["PPPanel"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
        // EP starts 0.1 seconds after PP, so the two panels arrive one after the other.
        iTween.MoveTo(
            EpPanel.gameObject,
            iTween.Hash("position", DefaultPosDict["EpPanel"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

        // Activated after the tweens are queued, so the panels appear already at their off-screen
        // start.
        PPPanel.SetActive(true);
        EpPanel.gameObject.SetActive(true);

    }

    /// <summary>
    /// PP、EPのパネルを消す
    /// </summary>
    public void HideUI()
    {
        // 画面外へ持っていく。
        iTween.MoveTo(PPPanel, iTween.Hash(
                   "position", PPPanel.transform.localPosition + (Vector3.right * HIDE_X_VALUE),
                   "time", 0.5f,
                   "islocal", true,
                   "easetype", iTween.EaseType.easeInOutExpo));
        // PP moves 310 units right of where it is now, while EP goes to the fixed off-screen
        // position computed from its rest position.
        iTween.MoveTo(EpPanel.gameObject, iTween.Hash(
                   "position", EpPanelOffScreenPosition,
                   "time", 0.5f,
                   "islocal", true,
                   "easetype", iTween.EaseType.easeInOutExpo));

    }

    /// <summary>
    /// 山札の枚数を設定する
    /// </summary>
    /// <param name="num">山札の枚数</param>
    public void SetDeck(int num)
    {

        // Both the full panel and the always-display panel get the same count.
        this.DeckLabel.text = num.ToString();
        //alwaysDispStatus
        this.DeckLabelAlwaysDisp.text = num.ToString();
    }

    /// <summary>
    /// 墓地のカードの枚数を設定する
    /// </summary>
    /// <param name="num">墓地のカードの枚数</param>
    public void SetGrave(int num)
    {

        this.GraveLabel.text = num.ToString();
        this.GraveLabelAlwaysDisp.text = num.ToString();
    }

    public void SetHandCount(int num) {
        this.HandCountLabelAlwaysDisp.text = num.ToString();
        // The label and icon share one color, chosen from the count by
        // ClassInfomationUIBase.GetHandCardCountColor.
        var color = ClassInfomationUIBase.GetHandCardCountColor(num);
        this.HandCountLabelAlwaysDisp.color = color;
        this.HandCountIconSpriteAlwaysDisp.color = color;
    }

    /// <summary>
    /// PPを設定する
    /// </summary>
    /// <param name="num">現在のPPの値</param>
    /// <param name="max">現在のPP最大値</param>
    public void SetPp(int num, int max)
    {
        this.PPLabel.text = num.ToString();
        this.PPMaxLabel.text = max.ToString();

        // PPList must hold at least 10 sprites. Slots below max are visible, lit below num and
        // dark from num up to max-1; slots from max up are hidden with alpha 0.
        for (int i = 0; i < 10; i++)
        {
            if (i < max)
            {
                this.PPList[i].alpha = 1.0f;

                if (i < num)
                {
                    this.PPList[i].spriteName = "battle_icon_cost_on";
                    // Only slots lit now but not at the last call get the COST_2 effect. Example:
                    // before 2, num 5, max 6: slots 2 to 4 play it, slots 0 and 1 stay lit
                    // silently, slot 5 is dark, slots 6 to 9 are hidden.
                    if (i >= m_beforePpNum)
                    {
                        m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_2, PPList[i].transform.position);
                    }
                }
                else
                {
                    this.PPList[i].spriteName = "battle_icon_cost_off";
                    // A slot below max that was lit last time and is now dark plays COST_3.
                    // Example: before 5, num 2: slots 2 to 4 play it, as long as they are below
                    // max.
                    if(i< m_beforePpNum)
                    {
                        m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_3, PPList[i].transform.position);
                    }
                }
            }
            else
            {
                this.PPList[i].alpha = 0.0f;
            }
        }

        // Saved so the next call can compare against it.
        m_beforePpNum = num;
    }

    /// <summary>
    /// 表示されたPpを一個ずつくるくる回すアニメーションをかく
    /// </summary>
    public void PlayIncreasePpAnimation(int oldPp,int newPp)
    {
        // Nothing plays unless PP grows; otherwise slots oldPp to newPp-1 each get COST_4, so
        // newPp must not exceed PPList's length.
        if (newPp <= oldPp)
        {
            return;
        }

        for (int i = oldPp; i < newPp; i++)
        {
            m_EfcMgrIns.Start(EffectMgr.EffectType.CMN_UI_COST_4, PPList[i].transform.position);
        }
    }

    public void SetEp(int evo, int cnt) {

        // With evo above 0 the count is shown as a number and the mini icons are left as they are.
        if (evo > 0) {
            EpIcon.spriteName = "battle_icon_evo_off";
            EpLabel.gameObject.SetActive(true);
            EpLabel.text = evo.ToString();
        } else {
            // SetUp must have run before this branch, since it reads the battle manager.
            if (_battleMgr.BattlePlayer.NowTurnEvol) {
                EpIcon.spriteName = "battle_icon_evo_on";
                EpLabel.gameObject.SetActive(false);
            } else {
                EpIcon.spriteName = "battle_icon_evo_off";
                EpLabel.gameObject.SetActive(false);
            }
            for (int i = 0; i < 3; i++) {
                // Only assigned, active slots change, so the slot hidden by the two-slot layout
                // keeps its sprite. Example: cnt 2 lights slots 0 and 1 and dims slot 2.
                if (EpList[i] != null && EpList[i].gameObject.activeSelf) {
                    if (i < cnt) {
                        EpList[i].spriteName = "battle_icon_evo_on_mini";
                    } else {
                        EpList[i].spriteName = "battle_icon_evo_off_mini";
                    }
                }
            }
            // With no usable EP the main icon is dark whatever NowTurnEvol says.
            if (cnt <= 0) {
                EpIcon.spriteName = "battle_icon_evo_off";
            }
        }
    }
    public VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp)
    {
        // The change is held in the returned VfxBase instead of being applied here; it restores
        // the three-slot layout, shows the third slot again and flips the mirroring back.
        return InstantVfx.Create(() =>
        {
            this.EpPanel.spriteName = "battle_evo_base_01";
            EpIcon.transform.localPosition = new Vector3(9.6f, 58.0f, 0.0f);
            EpList[0].transform.localPosition = new Vector3(-9.0f, -0.8f, 0.0f);
            EpList[1].transform.localPosition = new Vector3(9.5f, -0.8f, 0.0f);
            EpList[2].transform.localPosition = new Vector3(28.3f, -0.8f, 0.0f);
            EpList[2].gameObject.SetActive(true);

            EpPanel.transform.localScale = new Vector3(
                -EpPanel.transform.localScale.x,
                EpPanel.transform.localScale.y,
                EpPanel.transform.localScale.z);
            EpIcon.transform.localScale = new Vector3(
                -EpIcon.transform.localScale.x,
                EpIcon.transform.localScale.y,
                EpIcon.transform.localScale.z);
        });
    }

    public VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp )
    {
        return InstantVfx.Create(() =>
        {
            // Each newly gained slot plays EP_5. Example: old 1, gained 2 plays it on slots 1 and
            // 2; old plus gained must not exceed EpList's length.
            for (int i = (int)oldUsableEpAmount; i < (int)(oldUsableEpAmount + amountOfUsableEpGained); i++)
            {

                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_EP_5, this.EpList[i].transform.position);
            }
        });
    }

    public VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int UsedEp)
    {
        return InstantVfx.Create(() => {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_UI_EP_6);
            // The start is clamped at 0. Example: old 2, used 3 plays EP_6 on slots 0 and 1; old
            // 3, used 1 plays it on slot 2 only. The sound plays once however many slots change.
            var fromEpNum = Mathf.Max(oldUsableEpAmount - UsedEp, 0);
            EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
            for (var i = fromEpNum; i < oldUsableEpAmount; i++)
            {
                effectMgr.Start(EffectMgr.EffectType.CMN_UI_EP_6, this.EpList[i].transform.position);
            }
        });
    }

    public void ChangeColor(Color color, float time)
    {
        // Only the full panel, its deck and graveyard labels and their icons fade; the
        // always-display copies keep their color.
        TweenColor.Begin(StatusPanel, time, color);
        TweenColor.Begin(DeckLabel.gameObject, time, color);
        TweenColor.Begin(GraveLabel.gameObject, time, color);
        TweenColor.Begin(DeckIconSprite.gameObject, time, color);
        TweenColor.Begin(GraveIconSprite.gameObject, time, color);
    }

    public Transform GetClassInfoAnchor()
    {
        // Looks only at direct children named AnchorBL; Unity's Transform.Find returns null if
        // there is none.
        return gameObject.transform.Find("AnchorBL");
    }

    public GameObject GetPPPanel()
    {
        return PPPanel;
    }

    public GameObject GetEPIcon()
    {
        return EpIcon.gameObject;
    }

}
