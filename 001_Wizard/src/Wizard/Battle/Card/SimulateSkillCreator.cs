using Wizard.Battle.Resource;

namespace Wizard.Battle.Status
{
    /// <summary>
    /// Skill creator of the hidden cards of a simulation: the skills it makes belong to the
    /// virtual players the card was cloned into.
    /// </summary>
    public class SimulateSkillCreator : SkillCreator
    {
        public SimulateSkillCreator(BattleCardBase card, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
            : base(card, selfBattlePlayer, opponentBattlePlayer, resourceMgr)
        {
        }
    }
}
