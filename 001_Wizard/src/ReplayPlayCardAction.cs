/*
 * Replays a watched card play in which selection and choice handling happens only for the player's
 * side. Every override forwards to WatchPlayCardAction only when isPlayer is true, so calls made
 * for the opponent do nothing and queue no effects. SelectChoiceCard also requires isComplete, so
 * only the final choice pick is forwarded. CompleteChoiceCard replaces CompleteChoiceDataIns with
 * a new instance before running OverrideChoicecard, which in turn forwards to the base only for
 * the player.
 */
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// カードプレイアクション再演機能
/// </summary>
public class ReplayPlayCardAction : WatchPlayCardAction
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ReplayPlayCardAction(BattleMgrBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData)
        : base(battleMgr, operateMgr, networkBattleData)
    {
    }

    /// <summary>
    /// 観戦再演側は選択対象選択無効
    /// </summary>
    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        // Only the player's side reaches the base start-select handling, which queues the card
        // setup and select-start effects; for the opponent nothing is queued.
        if (isPlayer)
        {
            base.StartSelect(actingCardIndex, isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側は選択前処理無効
    /// </summary>
    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        if (isPlayer)
        {
            base.StartChoiceSelect(actingCardIndex, isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側は選択対象選択キャンセル無効
    /// </summary>
    public override void CancelSelect(bool isPlayer = true)
    {
        if (isPlayer)
        {
            base.CancelSelect(isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側はチョイス対象選択キャンセル無効
    /// </summary>
    public override void CancelChoiceSelect(bool isPlayer = true)
    {
        if (isPlayer)
        {
            base.CancelChoiceSelect(isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側は選択対象選択完了時再生処理を行わない
    /// </summary>
    public override void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
    {
        if (isPlayer)
        {
            base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側は選択対象選択完了時再生処理を行わない
    /// </summary>
    public override void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
    {
        if (isPlayer)
        {
            // With isPlayer true this forwards to the base SelectCard, not to a complete-specific
            // base method, passing the same arguments.
            base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側はチョイス対象選択完了時再生処理を行わない
    /// </summary>
    public override void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
    {
        if (isPlayer)
        {
            // Intermediate picks, where isComplete is false, are dropped, and only the call that
            // completes the choice reaches the base.
            if (isComplete)
            {
                base.SelectChoiceCard(selectedChoiceCardId, isEvolve, isPlayer, isComplete);
            }
        }
    }

    /// <summary>
    /// 観戦再演側はチョイス対象選択完了時再生処理を行わない
    /// </summary>
    public override void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
    {
        if (isPlayer)
        {
            // 初期化
            CompleteChoiceDataIns = new ReceivePlayActionsReflectionBase.CompleteChoiceData();
            // The new CompleteChoiceData must be assigned before OverrideChoicecard runs, so the
            // override works from empty choice data and not from whatever an earlier selection
            // left there.
            OverrideChoicecard(isPlayer);
        }
    }

    /// <summary>
    /// 観戦再演側はチョイス完了上書き処理
    /// </summary>
    public override void OverrideChoicecard(bool isPlayer)
    {
        if (isPlayer)
        {
            base.OverrideChoicecard(isPlayer);
        }
    }
}
