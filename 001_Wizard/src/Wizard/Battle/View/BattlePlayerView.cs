/*
 * Drives the local player's side of the battle screen. It covers the card detail panels, the
 * lock-on and drag-arrow effects, card dragging, the turn-end button and dialog, the battle menu
 * and retire dialogs, and the keyword popups built from tagged skill text. Most visible work is
 * wrapped in Vfx objects and handed to BattleMgr.VfxMgr, so it runs when the Vfx manager plays it
 * rather than at call time. Signals are raised through the events at the top so other components
 * can react. The static keyword helpers scan NGUI-style markup, where keywords sit inside [u]…[/u]
 * or [b]…[/b] pairs depending on language, to find, recolor and focus keywords in labels and
 * popups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Dialog;
using Wizard.Dialog.Setting;

namespace Wizard.Battle.View
{
public class BattlePlayerView : BattlePlayerViewBase
{
    #region Signal

    public event System.Action OnOpenDetailPanel;
    public event System.Action OnOpenEvolveDialoguePanel;
    public event System.Action OnStartMoveCard;
    public event System.Action OnCancelMoveCard;
    public event System.Action OnLockOn;
    public event System.Action OnReleaseLockOn;
    public event System.Action OnRetire;

    public event System.Func<bool> OnCheckImmediateTurnEnd;
    /// <summary>
    /// Evaluates every subscribed check and combines the results with a logical AND, so a single
    /// subscriber returning false suppresses the turn-end pulse and the effect flag passed to the
    /// turn-end button.
    /// </summary>
    public bool CanPlayerEndTurnImmediately => this.OnCheckImmediateTurnEnd.GetAllFuncCallResults().All(condition => condition);
    public event System.Action<BattleCardBase> OnSelect;
    #endregion

    #region Property

   /// <summary>
   /// Holds the instance of the card-move effect while CardMoveEffectSwitch has it on, and is set
   /// back to null when it is switched off.
   /// </summary>
   public GameObject CardMoveEffect;
    public bool moveSeFirst;
   /// <summary>
   /// Set to the first card of the list shown in the main detail panel and cleared by
   /// HideDetailPanel; IsFieldDetailOn, CreateKeyPanel and GetDetailCard read it.
   /// </summary>
   public BattleCardBase DetailOpenCard { get; private set; }
   /// <summary>
   /// Set only for BUFF_DETAIL requests, which use the sub detail panel, and cleared by
   /// HideSubDetailPanel.
   /// </summary>
   public BattleCardBase SubDetailOpenCard { get; private set; }
    public bool _isEvolutionSkillSelect { get; set; }

    public bool IsMenuOpen { get; set; } = false;

    public bool IsMenuCloseEscape { get; set; } = false;

    // 連続で同じカード詳細が表示されるのを防ぐフラグ
    public bool isDetailRotating;

    /// <summary>
    /// Panel depth given to the class effect keyword dialog; its scroll view is placed one above
    /// this.
    /// </summary>
    public const int CLASS_EFFECT_DIALOG_DEPTH = 31;

    /// <summary>
    /// Exposes the live popup list itself, so entries added or removed by AddPopUpPanel show up
    /// through this property too.
    /// </summary>
    public IList<BattleDialog> GetPopupPanelList => PopUpPanelList;

    public bool IsEvolutionStart { get; set; }

    #endregion

    protected override string HandDeckObjectName => "HandDeck";
    protected override string InPlayCardObjectName => "FieldCard";
    protected override string CemeteryObjectName => "PlayerCemetery";
    protected override string BanishObjectName => "PlayerBanish";
    
    public bool _isEvolutionCardLanding = false;

    public Vector3 firstHitPoint = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Null until the first detail effect is created outside watch mode; the effect's layer at that
    /// point is then stored and reused by later detail effects.
    /// </summary>
    private int? _detailEffectSavedLayer; //DetailEffectのレイヤー退避用

    /// <summary>
    /// Indexes into each two-element int array produced by GetKeyWordIndexList: element 0 is the
    /// position of the opening tag's '[' and element 1 the position of the closing tag's ']'.
    /// </summary>
    const int KEY_WORD_START = 0;
    const int KEY_WORD_END = 1;
    const int KEY_WORD_DIALOG_LINE_OBJECT = 0;

    /// <summary>
    /// Color tag applied to a keyword while it is pressed; KEY_WORD_COLOR is the tag that restores
    /// the normal keyword color.
    /// </summary>
    private const string KEY_WORD_PRESS_COLOR = "[00d2e4]";
    public const string KEY_WORD_COLOR = "[ffcd45]";

    public BattlePlayerView(BattlePlayer battlePlayer) : base(battlePlayer)
    {
    }

    private ArrowControl ArrowCtrl => BattleMgr.ArrowControl;
    private SoundMgr SoundMgr => GameMgr.GetIns().GetSoundMgr();

    /// <summary>
    /// Moves the turn-end button under the status panel's AnchorB/PPPanel child and gives it and
    /// the common panel fixed local positions after the base setup has built them. IsSelecting
    /// starts as false so detail panels can open.
    /// </summary>
    public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
    {
        base.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);
        TurnEndBtn.transform.SetParent(statusPanel.transform.Find("AnchorB").Find("PPPanel").transform);
        TurnEndBtn.transform.localPosition = new Vector3(176.8f, -7.5f, 0);
        CommonPanel.transform.localPosition = new Vector3(-140f, -160f, 0f);
        IsSelecting = false;
    }


    public override void ClearPlayQueue()
    {
        PlayQueueView.ForceClearPlayQueue();
    }

    public override void ShowCommonPanel() { CommonPanel.SetActive(true); }

    /// <summary>
    /// Hides the played card from the hand view and sets IsSelecting, which blocks ShowDetailPanel
    /// until DisableSettingFlag or UpdateHandsSelectState clears it.
    /// </summary>
    public override void RegisterPlayCard(BattleCardBase actCard)
    {
        HandView.HideCardFromView(actCard.BattleCardView);
        IsSelecting = true;
    }

    public override void DisableSettingFlag() { IsSelecting = false; }

    public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
    {
        return BattleMgr.PSideLogControl;
    }

    /// <summary>
    /// Raises OnSelect with the acting card before the base class builds the choice Vfx, so
    /// listeners react before that Vfx plays.
    /// </summary>
    public override VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol)
    {
        OnSelect.Call(actCard);
        return base.StartShowChoice(actCard, choiceSkill, choiceCards, isEvol);
    }

    public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
    {
        OnSelect.Call(actCard);
        return base.StartShowSelect(actCard, skill, selectableCards, isEvol);
    }

    /// <summary>
    /// The flag change is deferred into an InstantVfx so it happens in Vfx order. For each hand
    /// card it clears the forced-off arrow state and recomputes movability against the new flag.
    /// </summary>
    public override VfxBase UpdateHandsSelectState(bool isSelecting)
    {
        return InstantVfx.Create(() =>
        {
            IsSelecting = isSelecting;
            foreach (BattleCardBase card in _battlePlayer.HandCardList)
            {
                card.BattleCardView.areArrowsForcedOff = false;
                card.BattleCardView.UpdateMovability();
            }
        });
    }

    /// <summary>
    /// Maps the touched choice button to its card and check object by index. _choiceButtons,
    /// SelectCardList and _choiceCheck are parallel lists. When the touch misses every button, card
    /// and check are set to null and button is left as passed in.
    /// </summary>
    public void GetCardSelectedWithButton(Camera camera, ref UIButton button, ref BattleCardBase card, ref GameObject check)
    {
        var selectedObject = TouchControl.FindTouchPositionObject(_choiceButtons, camera);

        if (selectedObject == null) // ボタン上になければキャンセル
        {
            card = null;
            check = null;
            return;
        }

        var selectedIndex = _choiceButtons.FindIndex(g => g == selectedObject);

        button = selectedObject.GetComponent<UIButton>();
        card = SelectCardList[selectedIndex];
        check = _choiceCheck[selectedIndex];
    }

    /// <summary>
    /// Closes every open popup whose item is not in the given list; popups whose item appears in
    /// the list are left open.
    /// </summary>
    public void ClearDifferentiatePopUp(List<BattleDialogItem> deselectionItem)
    {
        if (PopUpPanelList.Count > 0)
        {
            for (int index = 0; index < PopUpPanelList.Count; ++index)
            {
                bool isDelete = false;
                foreach (BattleDialogItem item in deselectionItem)
                {
                    if (PopUpPanelList[index].item == item)
                    {
                        isDelete = true;
                        break;
                    }
                }

                if (!isDelete)
                {
                    PopUpPanelList[index].dialog.CloseWithoutSelect();
                }
            }
        }
    }

    /// <summary>
    /// The selection sound plays only when the target changes. The lock-on effect and the OnLockOn
    /// signal run on every call with a non-null target, including repeats on the same target.
    /// Attacker is not read.
    /// </summary>
    public void LockOnAttackTarget(BattleCardBase Attacker, BattleCardBase Target)
    {
        if (Target != m_CurrentTarget)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ARROW_SELECT);
            m_CurrentTarget = Target;
        }

        if (m_CurrentTarget != null)
        {
            LockOnEffectOn(Target);
            OnLockOn.Call(); // シグナル
        }
    }

    /// <summary>
    /// The signal is raised before the target is cleared, so listeners still see the previous state
    /// of m_CurrentTarget.
    /// </summary>
    public override void ReleaseLockOnTarget()
    {
        OnReleaseLockOn.Call();
        m_CurrentTarget = null;
        LockOnEffectOff();
    }

    /// <summary>
    /// Picks the panel to flip in priority order: the normal detail if active, else the skill
    /// detail if active, else the field detail. isDetailRotating stays true until DetailReverseOver
    /// is called.
    /// </summary>
    public void ReverseDetailCard()
    {
        GameObject detailCardTarget = null;// 今回ひっくり返すカード
        if (BattleMgr.DetailMgr.DetailNormal.activeSelf)
        {
            detailCardTarget = BattleMgr.DetailMgr.DetailNormal;
        }
        else if (BattleMgr.DetailMgr.DetailSkill.activeSelf)
        {
            detailCardTarget = BattleMgr.DetailMgr.DetailSkill;
        }
        else
        {
            detailCardTarget = BattleMgr.DetailMgr.DetailField;
        }

        isDetailRotating = true;
        VfxBase revVfx = new ReverseCardVfx(detailCardTarget);
        BattleMgr.VfxMgr.RegisterImmediateVfx(revVfx);
    }

    public void DetailReverseOver()
    {
        isDetailRotating = false;
    }

    /// <summary>
    /// カードデータを指定して一致する画像をもつカード容器を容器内でスワップして詳細を表示する
    /// </summary>
    public void ShowDetailPanel(BattleMgrBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, DetailPanelControl.ShowRequest showRequest)
    {
        // Without the custom mouse the detail panel is put in its left screen position before
        // anything else is decided.
        if(BattleMgrBase.UseCustomMouse == false) this.BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(false);

        // Battle log, destroyed or deck card lists and buff details can open even when the card
        // itself would fail the touch and detail checks.
        bool noNeedTouchableCondition =
            showRequest == DetailPanelControl.ShowRequest.BATTLELOG ||
            DetailPanelControl.IsDestroyOrDeckCardList(showRequest) ||
            showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL;

        // Outside watch mode the request is dropped while a card is being selected. For other
        // requests it is also dropped when a CanNotTouchCardVfx is active or isDetailAble rejects
        // the card. In watch mode every request passes.
        if (!GameMgr.GetIns().IsWatchBattle && (IsSelecting || ((noNeedTouchableCondition == false) && (IsTouchable() == false || isDetailAble(card, showRequest) == false))))
        {
            return;
        }

        ShowDetailCommon(battleMgrBase, operateMgr, new List<BattleCardBase>() { card }, showRequest);
    }

    /// <summary>
    /// Shared path for single-card and list requests. It records the open card, flags which cards
    /// have keyword buttons, hooks one-time hide handlers, then shows the panel. An empty list
    /// returns before any state changes.
    /// </summary>
    private void ShowDetailCommon(BattleMgrBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest)
    {
        if (cards.Count == 0) return;

        this.OnOpenDetailPanel.Call();
        if (showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL)
        {
            SubDetailOpenCard = cards[0];
        }
        else
        {
            DetailOpenCard = cards[0];
        }
        // One flag per card, all false to start. A card's flag turns true when any keyword of its
        // base parameter is a key of BattleKeyWordDic, the same test HasKeyword makes.
        var isKeyWordPanelActive = cards.Select(x => false).ToList();

        for (int i = 0; i < cards.Count; i++)
        {
            var keywords = BattleKeywordInfoListMgr.GetKeywords(cards[i].BaseParameter);
            foreach (var keyword in keywords)
            {
                if (Data.Master.BattleKeyWordDic.ContainsKey(keyword))
                {
                    isKeyWordPanelActive[i] = true;
                    break;
                }
            }
        }

        // Buff details use the sub panel; every other request uses the main detail panel.
        DetailPanelControl detailPanelControl = showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL ? this.BattleMgr.DetailMgr.SubDetailPanelControl: this.BattleMgr.DetailMgr.DetailPanelControl;
        detailPanelControl.SetKeyBtnActive(isKeyWordPanelActive);
        // These handlers are attached to OnHideOneTime, so when the panel hides, the selection and
        // battle-log effects stop and the open card's attack-finished display is hidden.
        detailPanelControl.OnHideOneTime += DetailPanelSelectEffectOff;
        detailPanelControl.OnHideOneTime += StopBattleLogSelectDetailPanelEffect;
        if (showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL)
        {
            detailPanelControl.OnHideOneTime += SubDetailOpenCard.BattleCardView.HideAttackFinished;
        }
        else
        {
            detailPanelControl.OnHideOneTime += DetailOpenCard.BattleCardView.HideAttackFinished;
        }
        // OpenCardDetailList sets DetailOpenCard to the first card for every request, BUFF_DETAIL
        // included.
        OpenCardDetailList(battleMgrBase, operateMgr, cards, showRequest);
    }

    /// <summary>
    /// カードデータを配列で指定して一致する画像をもつカード容器を容器内でスワップして詳細を表示する
    /// </summary>
    /// <param name="cards"></param>
    public void ShowDetailPanelList(BattleMgrBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest)
    {
        // Unlike ShowDetailPanel, this path makes no touch, selection or isDetailAble check; it
        // only rejects an empty list.
        if (cards.Count == 0)
        {
            return;
        }

        if (BattleMgrBase.UseCustomMouse == false) this.BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(false);
        ShowDetailCommon(battleMgrBase, operateMgr, cards, showRequest);
    }

    public void CallOnOpenEvolveDialoguePanel()
    {
        OnOpenEvolveDialoguePanel.Call();
    }

    /// <summary>
    /// Returns true as soon as one keyword extracted from the parameter is a key of
    /// BattleKeyWordDic, false if none is.
    /// </summary>
    public static bool HasKeyword(CardParameter cardParameter)
    {
        var keywords = BattleKeywordInfoListMgr.GetKeywords(cardParameter);
        bool hasKeyword = false;

        foreach (var keyword in keywords)
        {
            if (Data.Master.BattleKeyWordDic.ContainsKey(keyword))
            {
                hasKeyword = true;
                break;
            }
        }
        return hasKeyword;
    }

    /// <summary>
    /// 詳細 パネルを非表示にする
    /// </summary>
    public void HideDetailPanel()
    {
        // Hides the main panel only when a card is recorded as open, then always tries the sub
        // panel as well.
        if (DetailOpenCard != null)
        {
            BattleMgr.DetailMgr.HideDetailPanel(DetailOpenCard);
            DetailOpenCard = null;
        }
        HideSubDetailPanel();
    }

    public void HideSubDetailPanel()
    {
        if(SubDetailOpenCard != null)
        {
            BattleMgr.DetailMgr.HideSubDetailPanel(SubDetailOpenCard);
            SubDetailOpenCard = null;
        }
    }

    public BattleCardBase GetDetailCard()
    {
        return DetailOpenCard;
    }

    /// <summary>
    /// Shows the cards in the matching panel, then attaches selection effects to them. Evolution
    /// selection, battle log, destroyed or deck card lists and buff details get no selection
    /// effect.
    /// </summary>
    private void OpenCardDetailList(BattleMgrBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest)
    {
        if (cards.Count == 0) return;

        DetailOpenCard = cards[0];
        if (showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL)
        {
            DetailPanelControl detailPanelControl = this.BattleMgr.DetailMgr.SubDetailPanelControl;
            detailPanelControl.ShowList(battleMgrBase, operateMgr, cards, showRequest);
        }
        else
        {
            DetailPanelControl detailPanelControl = this.BattleMgr.DetailMgr.DetailPanelControl;
            detailPanelControl.ShowList(battleMgrBase, operateMgr, cards, showRequest);
        }

        if (showRequest == DetailPanelControl.ShowRequest.EVOLUTION_SELECT || showRequest == DetailPanelControl.ShowRequest.BATTLELOG || DetailPanelControl.IsDestroyOrDeckCardList(showRequest) || showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL)
        {
            return;
        }
        // Stops any selection effects left from the previous detail before one is started on each
        // newly shown card.
        DetailPanelSelectEffectOff();
        // Effect
        for (int i = 0; i < cards.Count; i++)
        {
            Effect obj = DetailPanelSelectEffectOn(cards[i]);
            // For choice requests the effect is moved to the card's own layer so it does not fall
            // under the shadow.
            if (showRequest == DetailPanelControl.ShowRequest.CHOICE)
            {
                // シャドウに当たるのを防ぐため
                obj.gameObject.SetLayer(cards[i].BattleCardView.GameObject.layer);
            }
        }
    }

    public void SetDetailScreenPosition(bool right)
    {
        BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(right);
    }

    #region View

    /// <summary>
    /// 移動系で使用する矢印の開始処理
    /// </summary>
    public void DragArrowStart(BattleMgrBase battleMgr, BattleCardBase attackCard, GameObject arrowHead)
    {
        // 戦闘アニメーションVFX
        var cardView = attackCard.BattleCardView;

        // ドラッグ開始を派発
        var move = new StartArrowMoveVfx(battleMgr, attackCard.BattleCardView.CardWrapObject, arrowHead, true);
        
        // CRI音声のアタック呼びかけ


        // 並列で再生
        ParallelVfxPlayer player = ParallelVfxPlayer.Create(
            move,
            SequentialVfxPlayer.Create(
                new WaitLoadVoiceResourceVfx(cardView, cardView.VoiceInfo.VoiceId),
                new PlayCRISoundVfx(cardView, cardView.VoiceInfo.GetAtkVoice(attackCard.IsEvolution).Voice))
        );

        // Runs the arrow start alongside a sequence that first waits for the card's voice resource
        // and then plays its attack voice. The evolved voice variant is chosen when the card is
        // evolved.
        BattleMgr.VfxMgr.RegisterImmediateVfx(player);
    }

    /// <summary>
    /// 移動系で使用する矢印の開始処理
    /// </summary>
    public void DragArrowStart(BattleMgrBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy = true)
    {
        // The arrow starts from any object. isTargettingEnemy is passed straight to
        // StartArrowMoveVfx and defaults to true.
        VfxBase move = new StartArrowMoveVfx(battleMgr, startObject, arrowHead, isTargettingEnemy);
        BattleMgr.VfxMgr.RegisterImmediateVfx(move);
    }

    public void DragArrow(BattleMgrBase battleMgr, GameObject arrowHead, Vector3 pos)
    {
        // Registered as an immediate Vfx each time it is called, so the arrow head follows pos
        // step by step during the drag.
        VfxBase move = new AttackArrowMoveVfx(battleMgr, arrowHead, pos);
        BattleMgr.VfxMgr.RegisterImmediateVfx(move);
    }

    public void MoveCardStart(BattleCardBase moveCard, bool isEffectAndSoundOn)
    {
        // Does nothing while a CanNotTouchCardVfx is active, so neither the move Vfx nor
        // OnStartMoveCard happens then.
        if (!IsTouchable()) return;
        ParallelVfxPlayer player = ParallelVfxPlayer.Create();
        player.Register(new StartCardMoveVfx(moveCard, (BattlePlayer)_battlePlayer, isEffectAndSoundOn));
        BattleMgr.VfxMgr.RegisterImmediateVfx(player);
        OnStartMoveCard.Call();
    }

    public void MoveCard(BattleCardBase hitCard, Vector3 pos)
    {
        // The card builds its own move Vfx for the new position, and that Vfx is registered
        // immediately.
        BattleMgr.VfxMgr.RegisterImmediateVfx(hitCard.Moving(pos));
    }

    public void MoveCardCancel(BattleCardBase hitCard, Vector3 position, Quaternion rotation, bool IsPress)
    {
        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();
        vfx.Register(new StopCardMoveVfx(hitCard, position, rotation));

        // Only a cancel from a press refreshes hand playability and raises OnCancelMoveCard. The
        // signal fires at once, while the playability refresh waits until the Vfx runs.
        if (IsPress)
        {
            vfx.Register(InstantVfx.Create(() => { _battlePlayer.UpdateHandCardsPlayability(false); }));
            OnCancelMoveCard.Call();
        }
        BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
    }

    public void CancelCardDrag(BattleCardBase cardBeingDragged)
    {
        var player = BattleMgr.BattlePlayer;
        // The card is looked up in BattleMgr.BattlePlayer's hand; a card not found there (index
        // -1) is left where it is.
        int index = player.HandCardList.IndexOf(cardBeingDragged);
        // Card is missing from hand
        if (index == -1) return;
        
        // The card returns to the position and rotation of its own hand slot. For example, a card
        // at index 2 goes back to the slot-2 values from HandControl.
        var position = player.HandControl.GetHandCardPos(index);
        var rotation = Quaternion.Euler(player.HandControl.GetHandCardRot(index));

        MoveCardCancel(cardBeingDragged, position, rotation, true);
    }

    public void CardMoveEffectSwitch(bool on)
    {
        // The effect starts only when turning on while touch is allowed. Any other call clears the
        // reference and stops every CMN_CARD_MOVE_1 effect.
        if (on && IsTouchable())
        {
            CardMoveEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_MOVE_1).GetGameObjIns();
        }
        else
        {
            CardMoveEffect = null;
            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_MOVE_1);
        }
    }

    public void HideModeEffect(bool on)
    {
        // Expects CardMoveEffect to have been set by CardMoveEffectSwitch(true); it is null while
        // the effect is off.
        CardMoveEffect.SetActive(on);
    }

    public bool IsMoving()
    {
        // Returns true when at least one hand card reports that it is moving.
        foreach (BattleCardBase card in _battlePlayer.HandCardList)
        {
            if (card.BattleCardView.GetIsOnMove())
            {
                return true;
            }

        }
        return false;
    }

    public void OffNotHideAndNotCreate()
    {
        PanelMgr.OffNotHideAndNotCreate();
    }

    public void LockOnEffectOn(BattleCardBase SelectCard)
    {
        // An alert being shown is turned off before the target marker starts, so the two are not
        // on screen together.
        if (this.IsShowingAlert())
        {
            this.PanelMgr.AlertActionFalse();
        }

        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_TARGET_1, SelectCard.BattleCardView.CardWrapObject.transform.position, SelectCard.BattleCardView.CardWrapObject);
    }

    public Effect DetailPanelSelectEffectOn(BattleCardBase selectedCard)
    {
        //DetailPanelの詳細時のみ出現する、選択中のカードに付くExplosion系のEffect
        Effect effectManager = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_TARGET_3, selectedCard.BattleCardView.CardWrapObject.transform.position, selectedCard.BattleCardView.CardWrapObject);
        // Layer choice for the new effect: in watch mode it uses the card's layer. Otherwise it
        // reuses the saved layer, or, when none is saved yet, keeps its own layer and stores it
        // for later calls.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            //観戦時は詳細が左右で出るのでカードと同レイヤーで出す(左右に出ると遮蔽カードに黒くなることがある)
            effectManager.gameObject.SetLayer(selectedCard.BattleCardView.GameObject.layer);
        }
        else if (_detailEffectSavedLayer != null)
        {
            //DetailEffectはシャドウに当たる事を防ぐため手札や進化との差し替えの時は同レイヤーを引き継ぐ
            effectManager.gameObject.SetLayer(_detailEffectSavedLayer.Value);
        }
        else
        {
            //上記以外の時は保存
            _detailEffectSavedLayer = effectManager.gameObject.layer;
        }
        return effectManager;
    }

    public void StopBattleLogSelectDetailPanelEffect()
    {
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_UI_TARGET_3);
    }

    public void DetailPanelSelectEffectOff()
    {
        GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_TARGET_3);
    }

    /// <summary>
    /// 詳細を表示しようとしているカードは詳細を表示する条件を満たしているか
    /// </summary>
    /// <param name="card">表示するカードデータ</param>
    /// <returns> 表示する:true 表示しない:false </returns>
    public bool isDetailAble(BattleCardBase card, DetailPanelControl.ShowRequest showRequest)
    {
        // A card qualifies when it is in play; when it is in hand and either belongs to the player
        // or the battle is being watched; or during admin watch for a mulligan request. It must
        // also pass its own detail conditions.
        bool isTouchableCard = false;

        if (card.IsInplay)
        {
            isTouchableCard = true;
        }
        else if (card.IsInHand && (card.IsPlayer || GameMgr.GetIns().IsWatchBattle))
        {
            isTouchableCard = true;
        }
        else if (GameMgr.GetIns().IsAdminWatch && showRequest == DetailPanelControl.ShowRequest.MULLIGAN)
        {
            isTouchableCard = true;
        }

        return isTouchableCard && card.AreCanShowDetailConditionsFulfilled;
    }

    /// <summary>
    /// 詳細表示中かをチェック
    /// </summary>
    public bool IsDetailOn()
    {
        // Reports false when there is no detail panel control rather than reading IsShow from it.
        if (BattleMgr.DetailMgr.DetailPanelControl == null)
        {
            return false;
        }

        return BattleMgr.DetailMgr.DetailPanelControl.IsShow;
    }

    /// <summary>
    /// 詳細表示にあるカードがフィールドにいるかをチェック
    /// </summary>
    public bool IsFieldDetailOn()
    {
        bool isInPlay = false;

        // Also false when no detail card is open.
        if (DetailOpenCard != null && DetailOpenCard.IsInplay)
        {
            isInPlay = true;
        }

        return isInPlay;
    }

    public void ShowTurnEndDialoge(GameObject return_obj = null)
    {
        //ターンエンド確認ダイアログ

        var systemText = Data.SystemText;
        // Default confirmation text. It is replaced below when the player still has cards that can
        // attack.
        var message = systemText.Get("Battle_0110");

        //攻撃出来る場合別の文言を表示
        if (BattleMgr.BattlePlayer.CheckAttackableCards())
        {
            message = systemText.Get("Battle_0132");
        }

        SoundMgr.PlaySe(Se.TYPE.SYS_TURN_END_CONFIRM);

        var dialog = UIManager.GetInstance().CreateDialogClose(false);
        dialog.SetTitleLabel(systemText.Get("Dia_Battle_001_Title"));
        dialog.SetText(message);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dialog.SetButtonText(systemText.Get("Dia_Battle_001_Button"));
        dialog.SetReturnMsg(return_obj, "TurnEndConfirm", string.Empty, string.Empty, string.Empty);
        // While this Vfx is active, IsTouchable returns false, which blocks card moves and detail
        // panels. Closing the dialog ends the Vfx and lifts the block.
        var canNotTouchCardVfx = new CanNotTouchCardVfx();

        var vfxMgr = BattleMgrBase.GetIns().VfxMgr;
        vfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);

        dialog.OnClose += () => { canNotTouchCardVfx.End(); };
        dialog.ClickSe_Btn1 = Se.TYPE.NONE;
        // Registered as the TurnEnd popup, so ClearDifferentiatePopUp can keep or close it by that
        // item, and it leaves PopUpPanelList when closed.
        AddPopUpPanel(dialog, BattleDialogItem.TurnEnd);
    }

    public void ShowPlayerTurnEnd(bool isAuto = false)
    {
        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();
        // A manual turn end plays CMN_UI_TURN_1 at the button and an automatic one plays
        // CMN_UI_TURN_4; both go in parallel with the sound and button hide below.
        if (isAuto == false)
        {
            vfx.Register(InstantVfx.Create( () =>
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_TURN_1, this.TurnEndButtonUI.GetBtnPosition());
        }));
        }
        else
        {
            vfx.Register(InstantVfx.Create( () =>
        {
            GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_TURN_4, this.TurnEndButtonUI.GetBtnPosition());
        }));
        }

        vfx.Register(InstantVfx.Create( () =>
        {
            SoundMgr.PlaySe(Se.TYPE.SYS_TURN_END);
            TurnEndButtonUI.HideBtn();
        }));

        BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
    }

    public virtual void ShowTurnEndPulseEffect()
    {
        TurnEndButtonUI.EnableEndTurnPulsateEffect();
    }

    public virtual VfxBase HideTurnEndPulseEffect()
    {
        TurnEndButtonUI.DisableEndTurnPulsateEffect();
        return NullVfx.GetInstance();
    }

    public virtual void ShowTurnEndButton(bool showEffect = true)
    {
        // The pulse effect flag is true only when the caller asks for it and every
        // OnCheckImmediateTurnEnd check passes.
        TurnEndButtonUI.ShowBtn(showEffect && CanPlayerEndTurnImmediately);
    }

    public void ForceShowTurnEndButton()
    {
        // Reactivates the button object before showing it, so it works even after the object has
        // been deactivated.
        TurnEndBtn.gameObject.SetActive(true);
        TurnEndButtonUI.ShowBtn(CanPlayerEndTurnImmediately);
    }

    public void UpdateTurnEndPulseEffect()
    {
        bool isCurrentPlayer = _battlePlayer.IsSelfTurn;

        // The pulse is shown only on this player's turn and only when all immediate-turn-end
        // checks pass; otherwise it is turned off and the returned Vfx is not used.
        if (CanPlayerEndTurnImmediately && isCurrentPlayer)
        {
            ShowTurnEndPulseEffect();
        }
        else
        {
            HideTurnEndPulseEffect();
        }
    }

    public void ShowKeyPanel(int page)
    {
        var detailPanelControl = BattleMgr.DetailMgr.DetailPanelControl;
        detailPanelControl.ShowKeySubPanel(page);
    }

    public void HideKeyPanel()
    {
        var detailPanelControl = BattleMgr.DetailMgr.DetailPanelControl;
        detailPanelControl.HideKeySubPanel();
    }

    /// <summary>
    /// スキルキーワードをまとめたポップアップを作る
    /// </summary>
    public DialogBase CreateKeyPanel(BattleCardBase card, UILabel label, CardMaster.UseType cardMasterUseType)
    {
        // Builds the popup from the given card's normal and evolved skill descriptions, but only
        // while some detail card is open. Otherwise it returns null and no popup is registered.
        if (DetailOpenCard != null)
        {
            var skillDescription = card.SkillDescription(false, false) + card.EvoSkillDescription(false, false);
            var dialog = CreateKeyPanel(skillDescription, label, cardMasterUseType);
            AddPopUpPanel(dialog, BattleDialogItem.Skill);
            return dialog;
        }
        return null;
    }

    public static DialogBase CreateKeyPanel(string skillDescription, UILabel label, CardMaster.UseType cardMasterUseType)
    {
        // Pulls the keyword list out of the combined description text and shows it under the
        // shared keyword title.
        var skills = BattleKeywordInfoListMgr.GetKeywords(skillDescription);

        return CreateKeywordsPanel_Inner("Common_0119", info => info.SetKeywordInfos(skills, cardMasterUseType), label);
    }

    public static DialogBase CreateClassEffectPanel(List<string> keyWordList, CardMaster.UseType cardMasterUseType)
    {
        // An empty keyword list yields null and creates no dialog.
        if (keyWordList.Count > 0)
        {
            var dialog = CreateKeywordsPanel_Inner("Common_0119", info => info.SetKeywordInfos(keyWordList, cardMasterUseType));
            dialog.SetPanelDepth(CLASS_EFFECT_DIALOG_DEPTH);
            var keywordInfo_ = dialog.InsideObject.GetComponent<BattleKeywordInfoListMgr>();
            // The inner builder already set the scroll depth to the dialog depth plus one, but
            // before SetPanelDepth ran. It is recomputed here from the dialog's depth at this
            // point.
            keywordInfo_.ScrollView.GetComponent<UIPanel>().depth = dialog.GetComponent<UIPanel>().depth + 1;
            return dialog;
        }
        return null;
    }

    private static DialogBase CreateKeywordsPanel_Inner(string titleTextID, System.Action<BattleKeywordInfoListMgr> funcSetup, UILabel label = null)
    {
        // ダイアログ本体を生成
        var dialog = UIManager.GetInstance().CreateDialogClose(false);
        // The prefab is loaded before Get is called on the same path, and the list object is
        // created as a child of the dialog.
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/SkillInfo/SkillInfoList");
        // ダイアログの中にキーワードのリストを作る
        GameObject skillInfoListObj = NGUITools.AddChild(dialog.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/SkillInfo/SkillInfoList"));
        // キーワードのリストを手に入れる
        var keywordInfo = skillInfoListObj.GetComponent<BattleKeywordInfoListMgr>();
        // Infoの初期設定
        funcSetup.Invoke(keywordInfo);
        // DialogにInitializeを行う
        dialog.SetObj(skillInfoListObj);

        // スクロールビューの深度をキーワードパネルの深度+1に設定
        var skillInfoListMgr = skillInfoListObj.GetComponent<BattleKeywordInfoListMgr>();
        // Keeps the keyword scroll view drawn one depth above the dialog panel.
        skillInfoListMgr.ScrollView.GetComponent<UIPanel>().depth = dialog.GetComponent<UIPanel>().depth + 1;

        keywordInfo.SetScrollView(dialog);

        // When the popup was opened from a touched label, the list is made to scroll to the
        // keyword under the last touch point.
        if (label != null)
        {
            SetKeyWordView(label, keywordInfo, out var _, out var _, out var _);
        }

        dialog.SetSize(DialogBase.Size.S);
        dialog.SetTitleLabel(Data.SystemText.Get(titleTextID));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);

        return dialog;
    }

    private static void SetKeyWordView(UILabel label, BattleKeywordInfoListMgr keywordInfo, out string keywordText, out int startIndex, out int endIndex)
    {
        // Finds which tagged keyword in the label was touched, returns its raw character range and
        // its text without tags, and when a list manager is given, queues a scroll to that
        // keyword's row. Text without valid keyword ranges yields an empty string and range 0..0.
        string text = label.text;
        startIndex = endIndex = 0;
        string keyWordText = text;
        List<int[]> keywordIndex = new List<int[]>();

        // [u]が無い時はスキップ
        keywordIndex = GetKeyWordIndexList(keyWordText);
        if (keywordIndex.Count == 0)
        {
            keywordText = string.Empty;
            startIndex = endIndex = 0;
            return;
        }

        // Converts the last UI touch point into a character index, constrained to the keyword
        // ranges.
        int index = label.GetCharacterIndexAtPositionRangeSpecification(UICamera.lastHit.point, keywordIndex);

        int useStart = 0;
        int useEnd = 0;
        // Picks the range containing the touched index. With several matches the last one wins.
        for (int i = 0; i < keywordIndex.Count; i++)
        {
            if (keywordIndex[i][KEY_WORD_START] <= index && keywordIndex[i][KEY_WORD_END] >= index)
            {
                useStart = keywordIndex[i][KEY_WORD_START];
                useEnd = keywordIndex[i][KEY_WORD_END];
            }
        }

        startIndex = useStart;
        endIndex = useEnd;

        // キーワード文字列を抽出
        string keyWord = keyWordText.Substring(useStart, useEnd - useStart + 1);
        // keywordText has tags removed but keeps newlines, for re-inserting into the label.
        // keyWord has tags and every newline removed, for matching against list names. The second
        // regex can match just a newline because both tag groups are optional.
        keywordText = keyWord;
        // タグを外す
        keywordText = System.Text.RegularExpressions.Regex.Replace(keywordText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", string.Empty);
        // 全ての改行タグを削除
        keyWord = System.Text.RegularExpressions.Regex.Replace(keyWord, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", string.Empty);

        // スクロールの位置を調べて移動する
        if (keywordInfo != null)
        {
            // Row number of the touched keyword in the popup list. The last matching name wins,
            // and row 0 is used when none matches.
            var keyWordNameList = keywordInfo.GetKeyWordNameList();

            int keyWordNumber = 0;
            for (int i = 0; i < keyWordNameList.Count; i++)
            {
                if (keyWordNameList[i] == keyWord)
                {
                    keyWordNumber = i;
                }
            }

            // Runs only after the list table has been reset, so row positions are final when the
            // focus is worked out.
            keywordInfo.SetResetTableFinishAction(() =>
            {
                var skillInfoList = keywordInfo.GetSkillInfoList();

                var fieldSize_ = 0f;
                var targetSize_ = 0f;

                // Labelテーブルのサイズをスクロールビューのサイズにする
                fieldSize_ = skillInfoList[skillInfoList.Count - 1].transform.localPosition.y + skillInfoList[skillInfoList.Count - 1].objs[0].transform.localPosition.y + keywordInfo.GetScrollViewSizeY();

                // 説明にあるキーワードの移動するLabelテーブル上の位置を取る
                targetSize_ = skillInfoList[keyWordNumber].transform.localPosition.y - skillInfoList[0].transform.localPosition.y;

                // Focus is the keyword row's offset from the first row divided by the total scroll
                // length. For example, an offset of 120 against a total of 600 gives a focus of
                // 0.2.
                var focusPos = targetSize_ / fieldSize_;
                keywordInfo.SetKeyWordFocus(focusPos);
            });
        }
    }

    /// <param name="inText">[u][000000]文字[/u][-]で構成された文字列</param>
    /// <returns>[u]タグの始まりと終わり(タグを含んだ空間)の文字インデックスを入れた配列[0]始まり,[1]終わり の配列を格納したリスト</returns>
    private static List<int[]> GetKeyWordIndexList(string inText)
    {
        string s = inText;
        string input = s;

        bool inUnderline = false;

        List<int[]> keyWordIndex = new List<int[]>();

        // Languages that use underlines mark keywords with u tags; all others use b tags.
        char patternType = 'u';
        if (!IsKeyWordUnderLine()) patternType = 'b';

        // Scans for an opening tag, records its start, and on the matching closing tag decides
        // whether the enclosed text is a real keyword. Example with u tags: in "x[u]Ward[/u]" the
        // '[' at index 1 starts a range, and the ']' at index 11 closes it as {1, 11} when "Ward"
        // is a dictionary key.
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i] == ']' && input[(i - 1)] == patternType && input[(i - 2)] == '/')
            {
                if (inUnderline)
                {
                    inUnderline = false;

                    // The span runs from the recorded opening '[' through this closing ']'
                    // inclusive.
                    int length = i - keyWordIndex[(keyWordIndex.Count - 1)][KEY_WORD_START] + 1;

                    string text = input.Substring(keyWordIndex[(keyWordIndex.Count - 1)][KEY_WORD_START], length);

                    // Strips color tags, u and b tags, and newlines following a tag, leaving the
                    // bare keyword text to look up.
                    text = System.Text.RegularExpressions.Regex.Replace(text, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", string.Empty);
                    if (Data.Master.BattleKeyWordDic.ContainsKey(text) && text != string.Empty)
                    {
                        keyWordIndex[keyWordIndex.Count - 1][KEY_WORD_END] = i;
                    }
                    else
                    {
                        // Text that is empty or not in the keyword dictionary is removed, so only
                        // real keywords keep a range.
                        keyWordIndex.RemoveAt(keyWordIndex.Count - 1);
                    }
                }
            }
            else if (input[i] == '[' && input[i + 1] == patternType)
            {
                // An opening tag always starts a new range with an end of 0; the end is filled in
                // only when the closing tag validates it.
                inUnderline = true;
                keyWordIndex.Add(new int[2] { i, 0 });
            }
        }

        return keyWordIndex;
    }

    public static List<string> GetKeyWordList(string inText)
    {
        List<string> keywordList = new List<string>();

        List<int[]> keyWordIndex = GetKeyWordIndexList(inText);

        for (int i = 0; i < keyWordIndex.Count; i++)
        {
            int beginIndex = keyWordIndex[i][KEY_WORD_START];
            int endIndex = keyWordIndex[i][KEY_WORD_END];
            // Each range is cut out including its tags, then tags and newlines are stripped, so
            // only the keyword text is kept. The second regex removes every remaining newline,
            // because both of its tag groups are optional.
            string keyWord = inText.Substring(beginIndex, endIndex - beginIndex + 1);
            // タグを外す
            keyWord = System.Text.RegularExpressions.Regex.Replace(keyWord, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", string.Empty);
            // 全ての改行タグを削除
            keyWord = System.Text.RegularExpressions.Regex.Replace(keyWord, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", string.Empty);

            keywordList.Add(keyWord);
        }

        return keywordList;
    }

    private static void ChangeKeyWordNewLineToSpace(ref string keyWordText)
    {
    }

    public static bool IsKeyWordUnderLine()
    {
        // True for the Japanese, Korean and both Chinese text languages, which mark keywords with
        // u tags; any other language uses b tags.
        if (Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Jpn.ToString() ||
            Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString() ||
            Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Cht.ToString() ||
            Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Chs.ToString()
            )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void SetKeyWordColor(GameObject labelObject)
    {
        // Pressing the label recolors only the keyword under the touch. Starting a drag resets
        // every keyword in the label to the normal keyword color.
        UIEventListener.Get(labelObject).onPress += PressKeyWordColorChange;

        UIEventListener.Get(labelObject).onDragStart += (dragObject) =>
        {
            SetKeyWordLabelColor(dragObject, KEY_WORD_COLOR);
        };
    }

    public static void SetLabelColorEvent(GameObject labelObject, GameObject inClickObject = null)
    {
        // Touch events are taken from inClickObject when given, otherwise from the label itself;
        // recoloring always applies to the label.
        GameObject clickObject = inClickObject;

        if (inClickObject == null)
        {
            clickObject = labelObject;
        }

        // Press applies the press color to every keyword in the label and release restores the
        // normal color; unlike PressKeyWordColorChange this does not look at the touch position.
        UIEventListener.Get(clickObject).onPress += (_, press) =>
        {
            string colorCode = KEY_WORD_PRESS_COLOR;
            if (!press)
            {
                colorCode = KEY_WORD_COLOR;
            }
            SetKeyWordLabelColor(labelObject, colorCode);
        };

        UIEventListener.Get(clickObject).onDragStart += (dragObject) =>
        {
            SetKeyWordLabelColor(labelObject);
        };
    }

    public static void PressKeyWordColorChange(GameObject gameObject, bool press)
    {
        // Rebuilds the label text around the touched keyword. Text before its range, a new opening
        // tag sequence, the keyword, a closing sequence and text after its range are joined.
        // Nothing changes when no keyword was hit.
        UILabel label = gameObject.GetComponent<UILabel>();
        SetKeyWordView(label, null, out var keyWordText, out var start, out var end);
        if (string.IsNullOrEmpty(keyWordText)) return;

        var colorCode = KEY_WORD_PRESS_COLOR;

        //色の解除は[-]で行う ・・・下線と色は独立して扱われているため。
        var terminate = "[-]";

        string leftText = string.Empty;
        string rightText = string.Empty;

        // start and end are inclusive character positions from SetKeyWordView, so the left part
        // ends just before start and the right part begins just after end.
        if (start != 0)
        {
            leftText = label.text.Substring(0, start);
        }
        if (end + 1 != label.text.Length)
        {
            rightText = label.text.Substring(end + 1);
        }

        // Underline languages keep the u tag and swap only the color: press color on press, normal
        // color on release. Both cases close with the color terminator and the closing u tag.
        if (IsKeyWordUnderLine())
        {
            if (press)
            {
                colorCode = "[u]" + colorCode;
            }
            else
            {
                colorCode = "[u]" + KEY_WORD_COLOR;
            }

            terminate += "[/u]";
        }
        else
        {
            // Bold languages add the press color only while pressed. On release the keyword goes
            // back to a plain b pair with no color tag.
            if (press)
            {
                colorCode = "[b]" + colorCode;
                terminate += "[/b]";
            }
            else
            {
                colorCode = "[b]";
                terminate = "[/b]";
            }
        }

        // Example for underline languages on press: a keyword "Ward" becomes the u tag, the press
        // color tag, "Ward", the color terminator and the closing u tag, with the surrounding text
        // unchanged.
        label.text = leftText + colorCode + keyWordText + terminate + rightText;
    }

    public static void SetKeyWordLabelColor(GameObject gameObject, string colorCode = KEY_WORD_COLOR)
    {
        // Resets every tagged keyword in the label at once. It replaces each opening
        // tag-plus-color pair with the new opening sequence and each closing pair with the
        // matching terminator. Empty label text is left alone.
        UILabel label = gameObject.GetComponent<UILabel>();

        if (!string.IsNullOrEmpty(label.text))
        {
            string prefixKeyWordText = string.Empty;
            string suffixKeyWordText = string.Empty;
            string newColorCode = colorCode;
            string terminate = "[-]";

            if (IsKeyWordUnderLine())
            {
                // The color pattern accepts only digits and lowercase letters inside the brackets.
                prefixKeyWordText = @"\[u\]\[[0-9a-z]*\]";
                suffixKeyWordText = @"\[-\]\[/u\]";
                newColorCode = "[u]" + colorCode;
                terminate = "[-]" + "[/u]";
            }
            else
            {
                // Bold languages drop the color tag completely, leaving plain b pairs, whatever
                // colorCode is passed.
                prefixKeyWordText = @"\[b\]\[[0-9a-z]*\]";
                suffixKeyWordText = @"\[-\]\[/b\]";
                newColorCode = "[b]";
                terminate = "[/b]";
            }

            label.text = System.Text.RegularExpressions.Regex.Replace(label.text, prefixKeyWordText, newColorCode);
            label.text = System.Text.RegularExpressions.Regex.Replace(label.text, suffixKeyWordText, terminate);
        }
    }



    public DialogBase CreateBattleMenu()
    {
        var systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();

        dialog.SetSize(DialogBase.Size.BATTLE_MENU);

        dialog.SetWindowFrameVisible(true);                                     //ウインドウ外枠表示・非表示設定
        dialog.SetWindowSpritePosition(DialogBase.BATTLEMENU_WINDOWSPRITE_POS); //外枠表示座標

        dialog.SetTitleLabel(systemText.Get("Battle_0407"));                    //タイトル表示文言
        dialog.SetTitleLabelPosition(DialogBase.BATTLEMENU_TITLELABEL_POS);     //タイトルラベル座標
        dialog.SetTitleLabelFontSize(DialogBase.BATTLEMENU_TITLELABEL_FONT_SIZE);  //タイトル文字サイズ
        dialog.SetTitleLineVisible(true);                                       //タイトル下線表示・非表示設定

        dialog.SetCloseButtonAnchors(DialogBase.BATTLEMENU_CLOSE_BUTTON_POS);   //Closeボタン座標

        // The format icon setting is applied only when the current format is not Format.Max.
        if (Data.CurrentFormat != Format.Max)
        {
            dialog.IsEnableFormatIcon = DataMgr.IsEnableFormatIconBattleType(dataMgr.m_BattleType);
        }

        dialog.SetButtonLayout(DialogBase.ButtonLayout.BATTLE_MENU);            //ボタンレイアウト選択
        dialog.SetButtonLineVisible(true);                                      //ボタン下線表示・非表示設定

        // The menu is registered as a popup before its button text is set; only replay and watch
        // battles change the second button's text.
        AddPopUpPanel(dialog, BattleDialogItem.Menu);

        if (GameMgr.GetIns().IsReplayBattle)
        {
            dialog.SetButtonText(null, systemText.Get("Common_0149"));          //ボタン文字列(リプレイ終了)
        }
        else if (GameMgr.GetIns().IsWatchBattle)
        {
            dialog.SetButtonText(null, systemText.Get("Common_0147"));          //ボタン文字列(観戦終了)
        }

        return dialog;
    }

    public DialogBase ShowRetireConfirmPanel()
    {
        var systemText = Data.SystemText;
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
        // Adds the delegate OnRetire holds at this moment, so handlers subscribed to OnRetire
        // afterwards are not called by this dialog.
        dialog.onPushButton1 += OnRetire;

        // Replay, watch and normal battles each get their own title and message; all three use the
        // red button layout.
        if (GameMgr.GetIns().IsReplayBattle)
        {
            dialog.SetTitleLabel(systemText.Get("Common_0021"));
            dialog.SetText(systemText.Get("Battle_0471"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
            dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button_2"));
        }
        else if (GameMgr.GetIns().IsWatchBattle)
        {
            dialog.SetTitleLabel(systemText.Get("Common_0021"));
            dialog.SetText(systemText.Get("Battle_0462"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
            dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button_2"));
        }
        else
        {
            dialog.SetTitleLabel(systemText.Get("Battle_0099"));
            dialog.SetText(systemText.Get("Battle_0100"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
            dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button"));
        }

        AddPopUpPanel(dialog, BattleDialogItem.Retire);

        return dialog;
    }

    public DialogBase CreateBattleSetting()
    {
        // Every open dialog is closed before the normal settings screen is created.
        UIManager.GetInstance().dialogAllClear();
        return UIManager.GetInstance().createSetting(SettingBase.Type.NORMAL);
    }

    public override bool IsTouchable()
    {
        // 攻撃できない演出が設定されている場合
        var acts = BattleMgr.VfxMgr.GetVfxList<CanNotTouchCardVfx>();
        // Touch is allowed when there is no CanNotTouchCardVfx or every one has ended; a single
        // unfinished one blocks it.
        if (!acts.Any() || acts.All(s => s.IsEnd))
        {
            return true;
        }

        return false;
    }

    public override void SetTouchable(bool enable)
    {
    }

    public void ResetTouchable()
    {
        BattleMgr.VfxMgr.ResetCanNotTouchCardVfx();
    }

    /// <summary>
    /// Wraps the dialog with its item so popups can be found by item, and removes the entry when
    /// the dialog closes so the list holds only open dialogs.
    /// </summary>
    public void AddPopUpPanel(DialogBase dia, BattleDialogItem diaItem)
    {
        var dialogObj = new BattleDialog();
        dialogObj.dialog = dia;
        dialogObj.item = diaItem;
        PopUpPanelList.Add(dialogObj);
        dia.OnClose += () => { PopUpPanelList.Remove(dialogObj); };
    }

    public override VfxBase Recovery(bool doseFirst)
    {
        // The base recovery runs in parallel with resetting touch blocks and forcing the turn-end
        // button visible; hand focus plays only after both finish.
        var vfx = base.Recovery(doseFirst);

        var parallelVfx = ParallelVfxPlayer.Create();
        parallelVfx.Register(vfx);
        parallelVfx.
        Register(InstantVfx.Create(
            () =>
            {
                ResetTouchable();
                ForceShowTurnEndButton();
            }));

        return SequentialVfxPlayer.Create(parallelVfx, HandView.HandFocus());
    }

    public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
    {
        // Hides the frame effect of each attackable class or in-play card of the player that is
        // not among the targets; targeted cards keep theirs.
        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();
        var inplayList = BattleMgrBase.GetIns().BattlePlayer.ClassAndInPlayCardList;
        for (int i = 0; i < inplayList.Count; i++)
        {
            BattleCardBase inPlayCard = inplayList[i];
            // inPlayCard is declared inside the loop, so each lambda captures its own card rather
            // than the last one.
            if (inPlayCard.Attackable && !_targetCards.Contains(inPlayCard))
            {
                vfx.
                Register(InstantVfx.Create(() =>
                {
                    inPlayCard.BattleCardView._inPlayFrameEffect.HideFrameEffect();
                }));
            }
        }
        return vfx;
    }

    public override VfxBase RecoveryInHandCards()
    {
        // Resource loading for every hand card finishes first; then all cards move in parallel,
        // each one reparented before it is added to the hand view and attached to hand control.
        ParallelVfxPlayer vfx_load = ParallelVfxPlayer.Create();
        ParallelVfxPlayer vfx_move = ParallelVfxPlayer.Create();

        foreach (var hand in _battlePlayer.HandCardList)
        {
            var view = hand.BattleCardView;
            // Each card's draw state is cleared before its recovery Vfx is built.
            hand.SetOnDraw(false);

            //ロード
            vfx_load.Register(hand.RecoveryInHand());

            //手札に加える
            var sequence = SequentialVfxPlayer.Create();
            sequence.Register(new PlayerDrawCardToHandVfx.ChangePlayerHandCardParentVfx(view));
            sequence.Register(InstantVfx.Create(() =>
                {
                    HandView.AddCardToView(view, 0f);
                    _battlePlayer.HandControl.AttachCardView(view);
                }));
            vfx_move.Register(sequence);
        }

        return SequentialVfxPlayer.Create(vfx_load, vfx_move);
    }

    public override VfxBase RecoveryMulligan()
    {
        var vfx_load = ParallelVfxPlayer.Create();

        // Mulligan recovery only clears draw state and reloads each hand card's resources; the
        // cards are not re-added to the hand view.
        foreach (var hand in _battlePlayer.HandCardList)
        {
            hand.SetOnDraw(false);
            vfx_load.Register(hand.BattleCardView.LoadResource());
        }

        return vfx_load;
    }

    public override VfxBase RecoveryTurnStart()
    {
        // The turn-end button is shown with its effect only after the base turn-start recovery has
        // finished.
        var vfx = base.RecoveryTurnStart();

        return SequentialVfxPlayer.Create(vfx, InstantVfx.Create(() =>
        {
            ShowTurnEndButton(true);
        }));
    }

    protected override HandViewBase CreateHandView(GameObject gameObject)
    {
        // The hand view is built with the player's class card view, the EP panel and the player's
        // battle camera.
        var playerClassView = this._battlePlayer.Class.BattleCardView;
        return new PlayerHandView(gameObject, EpPanel, playerClassView, this.BattleMgr, this._battlePlayer.BattleCamera);
    }

    protected override PlayQueueViewBase CreatePlayQueueView()
    {
        return new PlayerPlayQueueView(this._battlePlayer.BattleCamera);
    }

    protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
    {
        return new PlayerInplayView(gameObject);
    }

    #endregion
}
}
