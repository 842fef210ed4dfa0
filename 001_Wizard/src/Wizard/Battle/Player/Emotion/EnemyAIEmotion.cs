/*
 * An enemy emotion whose reaction to the opponent's emotes is chosen by the enemy AI.
 * ReceiveOpponentEmotion passes the received emotion type to the AI with the ON_RECEIVE command
 * and returns whatever effect the AI builds.
 */
using Wizard;
using Wizard.Battle.Player;
using MessagePack;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.Player.Emotion {
	public class EnemyAIEmotion : EnemyEmotionBase {
        private IEnemyAI _enemyAI;
        public EnemyAIEmotion(string emotionId, IClassCharacter classCharacter, IEnemyAI enemyAI) : base(emotionId, classCharacter) {
            _enemyAI = enemyAI;
        }

        public override VfxBase ReceiveOpponentEmotion(ClassCharaPrm.EmotionType emotionType) {
            return _enemyAI.GetEmote(AIEmoteCmdType.ON_RECEIVE, null, null, null, emotionType);
        }
    }
}
