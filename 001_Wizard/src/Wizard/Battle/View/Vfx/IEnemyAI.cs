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

        VfxBase GetEmote(AIEmoteCmdType cmdType, BattleCardBase card = null, BattleCardBase attacker = null, List<BattleCardBase> targets = null,
            ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL, int emoteInput = -1);
    }
}
