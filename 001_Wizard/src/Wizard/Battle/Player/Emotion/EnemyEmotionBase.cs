/*
 * Plays emotions for the opposing side, gated by the player's SHOW_OPPONENT_EMOTE preference. When
 * that preference is off, the method returns NullVfx and nothing plays.
 */
using Wizard;
using Wizard.Battle.Player;
using MessagePack;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.Player.Emotion {
    public class EnemyEmotionBase : EmotionBase {

	    public EnemyEmotionBase(string emotionId, IClassCharacter classCharacter) : base(emotionId, classCharacter) {
	    }
        /// <summary>
        /// This overload only checks the preference; it does not remap the motion and cannot force
        /// playback.
        /// </summary>
        public override VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text) {
            return PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE) ? base.PlayEmotion(motionType, faceType, voiceId, text) : NullVfx.GetInstance();
        }

        public override VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text, float hideTextTime, bool forcePlay=false) {

			// 敵も必殺技モーションはextra_2を使うようにする
			ClassCharaPrm.MotionType changeMotionType = motionType;
			// Every other motion type is passed to the base unchanged.
			if (motionType == ClassCharaPrm.MotionType.extra)
			{
				changeMotionType = ClassCharaPrm.MotionType.extra_2;
			}

			//強制的にでもプレイしなくてはならないものなら、相手の設定で無くても再生して綺麗に終了する
			if (forcePlay) {
				return base.PlayEmotion(changeMotionType, faceType, voiceId, text, hideTextTime, forcePlay);
			}
            //何か強制再生する必要が無いもの
            return PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_EMOTE) ? base.PlayEmotion(changeMotionType, faceType, voiceId, text, hideTextTime, forcePlay) : NullVfx.GetInstance();
        }
    }
}
