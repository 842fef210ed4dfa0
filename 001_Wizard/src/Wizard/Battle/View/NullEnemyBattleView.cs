/*
 * Serves as an enemy view with no battle player: the constructor passes null to the base and
 * builds null hand, in-play and play-queue views itself. The overridden VFX methods return the
 * shared NullVfx instead of building any animation.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public class NullEnemyBattleView : BattleEnemyView
    {
        public NullEnemyBattleView() : base(null)
        {
            // Views are assigned here from factories that ignore their arguments, so a null
            // GameObject is accepted.
            HandView = CreateHandView(null);
            InPlayView = new NullInPlayView();
            PlayQueueView = CreatePlayQueueView();
        }

        public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
        {
            // Returns before the base path, so OnSelect is not raised for this view.
            return NullVfx.GetInstance();
        }

        public override VfxBase Recovery(bool doseFirst)
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
        {
            return NullVfx.GetInstance();
        }

        protected override HandViewBase CreateHandView(GameObject gameObject)
        {
            return new NullHandView();
        }

        protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
        {
            return new NullInPlayView();
        }

        protected override PlayQueueViewBase CreatePlayQueueView()
        {
            return new NullPlayQueueView(null);
        }

        public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
        {
            return NullVfx.GetInstance();
        }
    }
}
