/*
 * Implements IPlayerEmotion with no effect: each member that returns VfxBase gives the shared
 * NullVfx instance, the void members do nothing and the voice text is empty, so callers run
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card.InnerOptions
{
	/// <summary>
	/// No emote buttons (the user cannot emote in this battle).
	/// </summary>
	public class NullPlayerEmotion : IPlayerEmotion
	{
		/// <summary>
		/// IconObjects always returns this one list, which nothing here fills, so it stays empty.
		/// </summary>
		readonly List<GameObject> _iconObjects = new List<GameObject>();

		public List<GameObject> IconObjects { get { return _iconObjects; } }
		public VfxBase LoadResource() { return NullVfx.GetInstance(); }
		public VfxBase ShowButtons() { return NullVfx.GetInstance(); }
		public VfxBase HideButtons() { return NullVfx.GetInstance(); }
		public VfxBase HideButtons(GameObject selectedIconObject) { return NullVfx.GetInstance(); }
		public void CancelShowButtons() { }
		public void FocusIcon(GameObject iconObject) { }
		public void UnfocusAllIcons() { }
		public string GetVoiceTextFromIconObject(GameObject iconObject) { return string.Empty; }
		public VfxBase PlayEmotionFromIconObject(GameObject iconObject) { return NullVfx.GetInstance(); }
		public void ResetPlayCount() { }
		public void AddPlayCount() { }
	}
}
