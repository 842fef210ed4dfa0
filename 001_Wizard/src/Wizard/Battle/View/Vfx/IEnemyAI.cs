using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The opponent's AI as the battle drives it: set up, started each turn, stopped at the end,
    /// and asked for its emotes.
    /// </summary>
    public interface IEnemyAI
    {
        void InitOnGame(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer);

        void ExecuteEnemyAI(bool isFirstStep);

        void StopEnemyAI();

        /// <summary>
        /// Picks the targets of actCard's select skills (of its evolution with isEvol), each through
        /// OperateMgr.BattleCardSelect, the last one completing the pick.
        /// </summary>
        void SelectSkillTarget(BattleCardBase actCard, bool isEvol, List<int> playPtn = null);

        VfxBase GetEmote(AIEmoteCmdType cmdType, BattleCardBase card = null, BattleCardBase attacker = null, List<BattleCardBase> targets = null,
            ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL, int emoteInput = -1);
    }
}
