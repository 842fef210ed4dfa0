/*
 * Describes one scripted tutorial step: its type, up to two target card ids, and the callbacks the
 * tutorial manager invokes when the step becomes current, starts, succeeds or is cancelled. The
 * constructor subscribes SetupTargetCards to OnBecomeCurrentAction. When the step becomes current,
 * its ids are looked up in the live battle through the BattleMgrBase singleton and turned into
 * card GameObjects. Which collection is searched depends on the action type.
 */
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    public class TutorialAction
    {
        public enum ActionType
        {
            ATTACK,
            PLAY,
            MULLIGAN_DRAG,
            MULLIGAN_SUBMIT,
            EVOLVE_DRAG,
            EVOLVE_OPEN_DIALOGUE,
            EVOLVE,
            SELECT_SELF,
            SELECT_ENEMY,
            OPEN_DETAIL,
            POPUP,
            WAIT,
            NO_ACTION
        }

        /// <summary>
        /// Both default to -1 when omitted. targetCardID2 is read only for ATTACK; every other type
        /// uses just the first id.
        /// </summary>
        public int targetCardID1;
        public int targetCardID2;        

        /// <summary>
        /// Assigned only when a lookup finds a card. They stay null if nothing matches, and an
        /// earlier value is not cleared by a failed later lookup.
        /// </summary>
        public GameObject targetCardObject1;
        public GameObject targetCardObject2;

        public ActionType actionType { get; private set; }

        /// <summary>
        /// The Func variant lets a step return a vfx for the manager to play, while the Action
        /// variants only run side effects.
        /// </summary>
        public System.Func<VfxBase> OnBecomeCurrentActionFunc;
        public System.Action OnBecomeCurrentAction;
        public System.Action OnActionSuccess;
        public System.Action OnActionStart;
        public System.Action OnActionCancel;

        public TutorialAction(ActionType actionType, int targetCardID1 = -1, int targetCardID2 = -1)
        {
            this.actionType = actionType;
            this.targetCardID1 = targetCardID1;
            this.targetCardID2 = targetCardID2;
            this.targetCardObject1 = null;
            this.targetCardObject2 = null;
            // Added in the constructor so it is first in the invocation list, and targets are
            // resolved before any handler attached later.
            OnBecomeCurrentAction += SetupTargetCards;
        }

        /// <summary>
        /// Each case takes the first card whose base id matches, using FirstOrDefault. ATTACK also
        /// requires an attackable attacker and searches the enemy's class and in-play cards for the
        /// target. MULLIGAN_DRAG searches the first draw list. For example, a MULLIGAN_DRAG step
        /// with id 100011050 takes the first card with that base id among the drawn cards. Types
        /// with no card target resolve nothing.
        /// </summary>
        public void SetupTargetCards()
        {
            BattleCardBase targetCard1 = null;
            BattleCardBase targetCard2 = null;
            var player = BattleMgrBase.GetIns().BattlePlayer;
            var enemy = BattleMgrBase.GetIns().BattleEnemy;

            switch (actionType)
            {
                case ActionType.ATTACK:
                    targetCard1 = player.InPlayCards.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1 && card.Attackable; });
                    targetCard2 = enemy.ClassAndInPlayCardList.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID2; });
                    break;
                case ActionType.PLAY:
                    targetCard1 = player.HandCardList.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1 ; });
                    break;
                case ActionType.SELECT_SELF:
                    targetCard1 = player.ClassAndInPlayCardList.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1; });
                    break;
                case ActionType.SELECT_ENEMY:
                    targetCard1 = enemy.ClassAndInPlayCardList.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1; });
                    break;
                case ActionType.EVOLVE_DRAG:
                case ActionType.EVOLVE_OPEN_DIALOGUE:
                case ActionType.EVOLVE:
                case ActionType.OPEN_DETAIL:
                    targetCard1 = player.InPlayCards.FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1; });
                    break;
                case ActionType.MULLIGAN_DRAG:
                    var playerMulliganCtrl = BattleMgrBase.GetIns().MulliganMgr.PlayerMlgCtrl;
                    targetCard1 = playerMulliganCtrl.GetFirstDrawList().FirstOrDefault(card => { return card.BaseParameter.BaseCardId == targetCardID1; });
                    break;
                case ActionType.MULLIGAN_SUBMIT:
                case ActionType.POPUP:
                case ActionType.WAIT:
                case ActionType.NO_ACTION:
                default:
                    break;
            }

            if(targetCard1 != null)
            {
                targetCardObject1 = targetCard1.BattleCardView.GameObject;
            }
            if(targetCard2 != null)
            {
                targetCardObject2 = targetCard2.BattleCardView.GameObject;
            }
        }
    }
}
