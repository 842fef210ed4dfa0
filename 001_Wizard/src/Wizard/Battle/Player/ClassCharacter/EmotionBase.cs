/*
 * Plays a leader's emotion as a chain of effects on an IClassCharacter. The emotion-type overload
 * looks up the skin's lines by _emotionId, maps the type to a motion and a face, and passes on the
 * voice with no text. The full overload loads the voice, sets the motion and face, plays the voice
 * with any text, waits hideTextTime and then hides the text. Enable turns this off unless
 * forcePlay is set.
 */
using System.Collections.Generic;
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
	/// <summary>
	/// Plays the emotions of a leader: the character moves and changes face, speaks the voice and
	/// shows the text, which is hidden again after a while.
	/// </summary>
	public class EmotionBase : IEmotion
	{
		public const float DEFAULT_HIDE_TEXT_TIME = 2f;

		protected readonly string _emotionId;
		protected readonly IClassCharacter _classCharacter;

		public EmotionBase(string emotionId, IClassCharacter classCharacter)
		{
			_emotionId = emotionId;
			_classCharacter = classCharacter;
			Enable = true;
		}

		public bool Enable { get; set; }

		/// <summary>
		/// The emotion lines of the leader's skin.
		/// </summary>
		protected virtual Dictionary<ClassCharaPrm.EmotionType, Wizard.Emotion> EmotionData
		{
			// Read again on each access, not cached. A null result makes the emotion-type overload
			// play nothing.
			get { return GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(_emotionId); }
		}

		public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float hideTextTime)
		{
			Wizard.Emotion emotion;
			var data = EmotionData;
			// Nothing plays when the emotion is disabled, when the skin has no emotion data, or
			// when the data has no line for this type.
			if (!Enable || data == null || !data.TryGetValue(emotionType, out emotion))
			{
				return NullVfx.GetInstance();
			}
			// The text is empty here, so no message is shown or hidden and the line is only
			// voiced. Example: DAMAGE_S_2 plays the damage motion with face skin_02.
			return PlayEmotion(GetMotionType(emotionType), GetFaceType(emotionType), emotion.voice_id, string.Empty, hideTextTime);
		}

		/// <summary>
		/// Damage lines play the damage motion, evolution lines the special motion.
		/// </summary>
		protected static ClassCharaPrm.MotionType GetMotionType(ClassCharaPrm.EmotionType emotionType)
		{
			switch (emotionType)
			{
				case ClassCharaPrm.EmotionType.DAMAGE_L_1:
				case ClassCharaPrm.EmotionType.DAMAGE_L_2:
				case ClassCharaPrm.EmotionType.DAMAGE_S_1:
				case ClassCharaPrm.EmotionType.DAMAGE_S_2:
				case ClassCharaPrm.EmotionType.DAMAGE_S_3:
					return ClassCharaPrm.MotionType.damage;
				case ClassCharaPrm.EmotionType.EVOLUTION_1:
				case ClassCharaPrm.EmotionType.EVOLUTION_2:
				case ClassCharaPrm.EmotionType.EVOLUTION_3:
					return ClassCharaPrm.MotionType.extra;
				default:
					return ClassCharaPrm.MotionType.idle;
			}
		}

		protected static ClassCharaPrm.FaceType GetFaceType(ClassCharaPrm.EmotionType emotionType)
		{
			// The face follows the motion. Only the damage types get skin_02; evolution and all
			// other types get skin_01.
			return GetMotionType(emotionType) == ClassCharaPrm.MotionType.damage ? ClassCharaPrm.FaceType.skin_02 : ClassCharaPrm.FaceType.skin_01;
		}

		public virtual VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text)
		{
			// Uses the wait of DEFAULT_HIDE_TEXT_TIME (2) and no forcePlay.
			return PlayEmotion(motionType, faceType, voiceId, text, DEFAULT_HIDE_TEXT_TIME);
		}

		public virtual VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text, float hideTextTime, bool forcePlay = false)
		{
			// forcePlay lets a caller play even while Enable is false, and it is also passed on to
			// PlayVoice.
			if (!Enable && !forcePlay)
			{
				return NullVfx.GetInstance();
			}
			// The voice is loaded before it plays. The wait of hideTextTime follows the voice and
			// the message, and the text is hidden only if some was shown.
			return SequentialVfxPlayer.Create(
				_classCharacter.CreateLoadVoiceResource(voiceId),
				InstantVfx.Create(() =>
				{
					_classCharacter.PlayMotion(motionType);
					_classCharacter.ChangeFace(faceType);
				}),
				ParallelVfxPlayer.Create(_classCharacter.PlayVoice(voiceId, forcePlay), string.IsNullOrEmpty(text) ? NullVfx.GetInstance() : _classCharacter.ShowVoiceMessage(text)),
				WaitVfx.Create(hideTextTime),
				string.IsNullOrEmpty(text) ? NullVfx.GetInstance() : _classCharacter.HideVoiceMessage());
		}

		/// <summary>
		/// The answer to an emote of the opponent; none by default.
		/// </summary>
		public virtual VfxBase ReceiveOpponentEmotion(ClassCharaPrm.EmotionType emotionType)
		{
			return NullVfx.GetInstance();
		}
	}
}
