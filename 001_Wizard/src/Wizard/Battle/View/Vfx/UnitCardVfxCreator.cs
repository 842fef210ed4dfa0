/*
 * Unit-card version of the card vfx factory. It returns unit-specific vfx for destruction, the
 * in-play mask, and the HeavenlyAegis start and stop, passing each its card view and resource
 * manager. It also wraps the base damage vfx with a trailing wait.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class UnitCardVfxCreator : CardVfxCreatorBase
    {
        public UnitCardVfxCreator(bool isPlayer, BattleCardView battleCardView, IBattleResourceMgr resourceMgr)
            : base(isPlayer, battleCardView, resourceMgr)
        {
        }

        public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new DestroyInPlayCardVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        public override VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            VfxBase damageVfx = base.CreateDamage(damage, currentHealth, maxHealth, baseHealth, isReflectedDamage, isSkillDamage);
            // Skill damage gets a 0 s wait; other damage is followed by 0.5 s. For example, a
            // normal hit plays the base damage vfx and then waits 0.5 s.
            WaitVfx waitVfx = WaitVfx.Create(isSkillDamage ? 0f : 0.5f);
            return SequentialVfxPlayer.Create(damageVfx, waitVfx);
        }

        public override VfxBase CreateMaskCardInPlay()
        {
            return new NormalUnitMaskCardInPlayVfx(_battleCardView);
        }

        public override VfxBase CreateHeavenlyAegisStart()
        {
            return new HeavenlyAegisStartVfx(_battleCardView);
        }

        public override VfxBase CreateHeavenlyAegisStop()
        {
            return new HeavenlyAegisStopVfx(_battleCardView);
        }
    }
}
