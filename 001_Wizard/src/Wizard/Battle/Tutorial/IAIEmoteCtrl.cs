namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// The emote control of an AI opponent (which emotes it shows, and when).
	/// </summary>
	public interface IAIEmoteCtrl
	{
	}
}
