/*
 * Network opponents use EnemyEmotionBase unchanged, so the same preference gate and motion remap
 * apply.
 */
using Wizard;
using Wizard.Battle.Player.ClassCharacter;
using MessagePack;

namespace Wizard.Battle.Player.Emotion {
	public class NetworkOpponentEmotion : EnemyEmotionBase {

	    public NetworkOpponentEmotion(string emotionId, IClassCharacter classCharacter) : base(emotionId, classCharacter) {
	    }
	}
}
