using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card.InnerOptions
{
	/// <summary>
	/// The emotions of a leader in battle (evolving, taking damage, winning ...) and its answers to
	/// the opponent's emotes.
	/// </summary>
	public interface IEmotion
	{
		bool Enable { get; set; }
		VfxBase PlayEmotion(ClassCharaPrm.EmotionType emotionType, float hideTextTime);
		VfxBase ReceiveOpponentEmotion(ClassCharaPrm.EmotionType emotionType);
	}
}
