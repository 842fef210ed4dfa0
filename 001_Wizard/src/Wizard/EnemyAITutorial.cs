/*
 * Drives a scripted tutorial opponent: each turn it takes the next batch of prescribed actions
 * from a queue and replays them one at a time instead of computing moves. ExecuteEnemyAI starts a
 * coroutine on the shared coroutine runner. The coroutine polls every half second and skips while
 * the battle has ended, effects are still playing or a popup is open; otherwise it performs the
 * next action, finding cards by base card id. When the batch runs out it pauses and ends the turn,
 * and the interface's scoring and emote members just return neutral values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Linq;

using Wizard;
using Wizard.Battle;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;
using Cute;

namespace Wizard
{
/// <summary>
/// チュートリアル用AI.
/// </summary>
public class EnemyAITutorial : IEnemyAI
{
    private BattleMgrBase m_BtlMgrIns;
    /// <summary>
    /// One entry is dequeued per started turn; the queue object passed in is the one stored, so its
    /// contents decide every later turn.
    /// </summary>
    private Queue<TutorialSingleTurnActions> actionQueue;

    // アイテム：現在実行しているアクションを保持
    private TutorialAction currentAction = null;
    /// <summary>
    /// Set when a popup action starts and cleared by that action's success callback; while it is
    /// true, every pass of the turn coroutine is skipped.
    /// </summary>
    private bool isShowingPopup = false;
    // アイテム：対戦相手からのアクションを再生するコルーチンへの参照を保持
    private IEnumerator aiCoroutine;

    public EnemyAITutorial(Queue<TutorialSingleTurnActions> actionQueue)
    {
        m_BtlMgrIns = BattleMgrBase.GetIns();
        this.actionQueue = actionQueue;
    }

    #region IEnemyAI Interface
    public bool SetUpBattleState(int classId, AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName)
    {
        return true;
    }

    public IAIEmoteCtrl EmoteCtrl()
    {
        return new AIEmoteCtrlNull();
    }

    /// <summary>
    /// useWait is not used; the enumerator is stored so StopEnemyAI can halt this same coroutine
    /// later.
    /// </summary>
    public void ExecuteEnemyAI(bool useWait)
    {
        // アイテム：コルーチンへの参照を保持
        aiCoroutine = ExecuteCurrentTurnActions();
        EnemyAICoroutine.GetInstance().StartCoroutine(aiCoroutine);
    }

    /// <summary>
    /// Only the most recently started coroutine is stopped, and aiCoroutine keeps its reference
    /// afterwards.
    /// </summary>
    public void StopEnemyAI()
    {
        // アイテム：バトル終了時にコルーチンを中断
        if (aiCoroutine != null)
        {
            EnemyAICoroutine.GetInstance().StopCoroutine(aiCoroutine);
        }
    }

    public VfxBase GetEmote(
        AIEmoteCmdType cmdType,
        BattleCardBase card = null,
        BattleCardBase attacker = null,
        List<BattleCardBase> targets = null,
        ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL,
        int emoteInput = -1
        )
    {
        return NullVfx.GetInstance();
    }

    public void InitOnGame(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
    {
    }

    public void Mulligan(List<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
    {
    }

    /// <summary>
    /// Finds the target among the player's class and field cards, then the enemy's, by the current
    /// action's second card id. After a 0.2 second wait it performs the selection as a queued
    /// effect; if no card matches, nothing is selected.
    /// </summary>
    public void SelectSkillTarget(BattleCardBase actCard, bool isEvol, List<int> playPtn = null)
    {
        IEnumerable<BattleCardBase> enumerable = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList.Concat(m_BtlMgrIns.BattleEnemy.ClassAndInPlayCardList);
        BattleCardBase selectCard = enumerable.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);

        if(selectCard != null)
        {
            ImmediateVfxMgr.GetInstance().Register(SequentialVfxPlayer.Create(
            WaitVfx.Create(0.2f),
            InstantVfx.Create(() =>
               {
                   VfxBase vfx = m_BtlMgrIns.OperateMgr.BattleCardSelect(actCard, selectCard, false, true);
                   m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
               })
            ));
        }
    }

    /// <summary>
    /// 盤面有利度計算
    /// </summary>
    public float CalcFieldAdvantage()
    {
        return 0.0f;
    }
    /// <summary>
    /// 攻撃カード.個別評価
    /// </summary>
    public float Atk_EvaluateBattleCard(BattleCardBase card, List<int> playPtn, bool useStyle)
    {
        return 0.00f;
    }
    /// <summary>
    /// 攻撃カード.個別評価 (回復+消除用)
    /// </summary>
    public float Atk_EvaluateBattleCardOnErase(BattleCardBase card, List<int> playPtn, bool useStyle)
    {
        return 0.00f;
    }
    /// <summary>
    /// 攻撃カード.個別評価 (回復+帰還用)
    /// </summary>
    public float Atk_EvaluateBattleCardOnReturn(BattleCardBase card, List<int> playPtn, int restPp, bool useStyle)
    {
        return 0.00f;
    }
    #endregion

    // MARK: - Implementation

    private IEnumerator ExecuteCurrentTurnActions()
    {
        // Fetched once per coroutine run, so each turn consumes exactly one queue entry; an empty
        // queue yields null, and the first pass then ends the loop.
        TutorialSingleTurnActions currentTurnActions = GetCurrentTurnActions();

        // The wait objects are created once and reused for each yield.
        var shortWait = new WaitForSeconds(0.5f);
        var longWait = new WaitForSeconds(2.5f);

        // Each pass performs at most one action, and a pass only acts after the previous action's
        // effects have finished.
        while (true)
        {
            // 0.5秒後にチェック
            yield return shortWait;

            // バトル終了してたら何もしない
            if (m_BtlMgrIns.IsBattleEnd)
            {
                // Once the battle has ended, the loop keeps polling without acting until
                // StopEnemyAI halts it.
                continue;
            }

            // 演出が終わってない場合も何もしない
            if (!m_BtlMgrIns.VfxMgr.IsEnd)
            {
                continue;
            }

            // アイテム：「はい」または「いいえ」を選択してポップアップを閉じるまで一時停止
            if (isShowingPopup)
            {
                continue;
            }

            if (!ExecuteSingleTutorialAction(currentTurnActions))
            {
                break;
            }
        }

        // After the batch is exhausted, a 2.5 second pause comes before the enemy turn is ended.
        yield return longWait;
        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(m_BtlMgrIns.OperateMgr.TurnEndOperation(false));
    }

    private TutorialSingleTurnActions GetCurrentTurnActions()
    {
        if (actionQueue.Count > 0)
        {
            return actionQueue.Dequeue();
        }
        return null;
    }

    /// <summary>
    /// Returns false only when there is no batch or the batch has no actions left, which ends the
    /// turn loop. Any other action, including unknown types or actions whose cards are not found,
    /// returns true and the loop moves on.
    /// </summary>
    private bool ExecuteSingleTutorialAction(TutorialSingleTurnActions currentTurnActions)
    {
        if (currentTurnActions == null)
        {
            return false;
        }

        // Stored in a field so SelectSkillTarget can read the target id of the action being run.
        currentAction = currentTurnActions.GetNextAction();
        if (currentAction == null)
        {
            // 全てのアクションが実行された
            return false;
        }

        switch (currentAction.actionType)
        {
            case TutorialAction.ActionType.ATTACK:
                ExecuteAction_Attack(currentAction);
                break;

            case TutorialAction.ActionType.PLAY:
                ExecuteAction_Play(currentAction);
                break;

            case TutorialAction.ActionType.EVOLVE:
                ExecuteAction_Evolve(currentAction);
                break;

            case TutorialAction.ActionType.POPUP:
                ExecuteAction_Popup(currentAction);
                break;

            default:
                break;
        }

        return true;
    }

    private void ExecuteAction_Play(TutorialAction currentAction)
    {
        // Matches the first enemy hand card by the first card id; a missing card skips the action.
        // InitSetCard is queued before PlayCard so their effects run in that order.
        BattleCardBase playCard = m_BtlMgrIns.BattleEnemy.HandCardList.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
        if (playCard == null)
        {
            return;
        }

        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(m_BtlMgrIns.OperateMgr.InitSetCard(playCard, false, false, false, false, false, true));
        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(m_BtlMgrIns.OperateMgr.PlayCard(playCard, false, null, false, null));
    }

    private void ExecuteAction_Attack(TutorialAction currentAction)
    {
        // The attacker comes from the enemy's field by the first id, and the target comes from the
        // player's class and field cards by the second id; if either is missing, no attack
        // happens.
        BattleCardBase attacker = m_BtlMgrIns.BattleEnemy.InPlayCards.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
        if (attacker == null)
        {
            return;
        }

        BattleCardBase target = m_BtlMgrIns.BattlePlayer.ClassAndInPlayCardList.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID2);
        if (target == null)
        {
            return;
        }

        VfxBase vfx = m_BtlMgrIns.OperateMgr.Attack(attacker, target, false);
        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
    }

    private void ExecuteAction_Evolve(TutorialAction currentAction)
    {
        BattleCardBase evolveCard = m_BtlMgrIns.BattleEnemy.InPlayCards.FirstOrDefault(c => c.BaseParameter.BaseCardId == currentAction.targetCardID1);
        if (evolveCard == null)
        {
            return;
        }

        // Evolves with an empty extra-card list, so the evolution is made without any chosen extra
        // cards.
        VfxBase vfx = m_BtlMgrIns.OperateMgr.EvolutionCard(evolveCard, false, new List<BattleCardBase>(), null);
        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
    }

    private void ExecuteAction_Popup(TutorialAction currentAction)
    {
        // The flag is set before the hooks run so the turn loop pauses at once. The handler added
        // below clears it when the action succeeds, and a new handler is added each time this
        // method runs.
        isShowingPopup = true;
        currentAction.OnActionSuccess += () =>
        {
            isShowingPopup = false;
        };

        // Runs the action's hooks first, then queues the effects returned by its registered
        // functions.
        currentAction.OnBecomeCurrentAction.Call();

        VfxBase vfx = currentAction.OnBecomeCurrentActionFunc.GetAllFuncVfxResults();
        m_BtlMgrIns.VfxMgr.RegisterSequentialVfx(vfx);
    }
}
}
