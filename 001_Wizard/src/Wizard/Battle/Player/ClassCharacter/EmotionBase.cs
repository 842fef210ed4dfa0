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
		protected virtual Dictionary<ClassCharaPrm.EmotionType, Emotion> EmotionData
		{
			get { return GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(_emotionId); }
		}

		public VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float hideTextTime)
		{
			Emotion emotion;
			var data = EmotionData;
			if (!Enable || data == null || !data.TryGetValue(emotionType, out emotion))
			{
				return NullVfx.GetInstance();
			}
			return PlayEmotion(emotion.motion, emotion.face, emotion.voice_id, emotion.text, hideTextTime);
		}

		public virtual VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text)
		{
			return PlayEmotion(motionType, faceType, voiceId, text, DEFAULT_HIDE_TEXT_TIME);
		}

		public virtual VfxBase PlayEmotion(ClassCharaPrm.MotionType motionType, ClassCharaPrm.FaceType faceType, string voiceId, string text, float hideTextTime, bool forcePlay = false)
		{
			if (!Enable && !forcePlay)
			{
				return NullVfx.GetInstance();
			}
			return SequentialVfxPlayer.Create(
				_classCharacter.CreateLoadVoiceResource(voiceId),
				InstantVfx.Create(() =>
				{
					_classCharacter.PlayMotion(motionType);
					_classCharacter.ChangeFace(faceType);
				}),
				ParallelVfxPlayer.Create(_classCharacter.PlayVoice(voiceId, forcePlay), _classCharacter.ShowVoiceMessage(text)),
				WaitVfx.Create(hideTextTime),
				_classCharacter.HideVoiceMessage());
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
