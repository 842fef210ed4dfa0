/*
 * Supplies a card's effects: picking gives StartPlaySpellVfx, and destroying gives
 * DestroyActionCardVfx.
 */
using Wizard.Battle.Resource;
using System;

namespace Wizard.Battle.View.Vfx
{
	public class SpellCardVfxCreator : CardVfxCreatorBase
	{
        private Func<bool> isActionCard;
        
        public SpellCardVfxCreator(bool isPlayer, BattleCardView battleCardView, IBattleResourceMgr resourceMgr, Func<bool> isActionCard)
			: base(isPlayer, battleCardView, resourceMgr)
		{
			this.isActionCard = isActionCard;
		}

		public override VfxBase CreatePick()
		{
			return new StartPlaySpellVfx(_battleCardView);
		}

		public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes,
			BattlePlayerBase battlePlayerBase)
		{
			return new DestroyActionCardVfx(_battleCardView, battlePlayerBase, m_resourceMgr);
		}

		public override VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes,
			BattlePlayerBase battlePlayerBase)
		{
            // isActionCard is asked at destroy time. When it returns true, a card destroyed from
            // the hand gets the same effect as CreateDestroy; otherwise the base class decides.
            if (isActionCard())
            {
                return CreateDestroy(deathTypes, battlePlayerBase);
            }
            return base.CreateDestroyHand(deathTypes, battlePlayerBase);
        }
	}
}
