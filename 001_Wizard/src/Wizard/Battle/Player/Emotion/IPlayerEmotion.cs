using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.Emotion
{
	/// <summary>
	/// The emote buttons of the user: shown around the leader, one icon a line, and played when
	/// picked.
	/// </summary>
	public interface IPlayerEmotion
	{
		List<GameObject> IconObjects { get; }
		VfxBase LoadResource();
		VfxBase ShowButtons();
		VfxBase HideButtons();
		VfxBase HideButtons(GameObject selectedIconObject);
		void CancelShowButtons();
		void FocusIcon(GameObject iconObject);
		void UnfocusAllIcons();
		string GetVoiceTextFromIconObject(GameObject iconObject);
		VfxBase PlayEmotionFromIconObject(GameObject iconObject);
		void ResetPlayCount();
		void AddPlayCount();
	}
}
