/*
 * Contract for a single card's view in battle: read-only card, player and voice info, the scene
 * objects and camera it draws with, named child objects, labels on a hand card and voice playback.
 */
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// バトルのカード1枚の表示。カードの情報と、表示するオブジェクト、付けた子オブジェクト、
	/// ボイス、手札の情報表示を扱う。
	/// </summary>
	public interface IBattleCardView
	{
		IReadOnlyBattleCardInfo CardInfo { get; }
		BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; }
		IReadOnlyVoiceInfo VoiceInfo { get; }
		GameObject GameObject { get; }
		Transform Transform { get; }
		CardTemplate CardTemplate { get; }
		GameObject CardWrapObject { get; }
		HandParameter HandParam { get; }
		BattleCamera m_BattleCamera { get; }
		bool InPlayModelActive { get; set; }
		Vector3 ForecastIconPosition { get; }
		Vector3 ForecastIconScale { get; }
		float OriginalRootYPosition { get; }

		VfxBase LoadResource();
		VfxBase ResetCardView(CardParameter baseParameter);
		GameObject GetCardMeshGameObject();

		/// <summary>
		/// In this call and the next three, child objects are addressed by a string name.
		/// </summary>
		void AttachChild(string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false);
		void ReserveAttachChild(string objectName);
		bool HasReservedAttachChild(string objectName);
		void DestroyChild(string objectName);

		void HideHandCardInfo();
		void SetCostLabelEnable(bool isEnable);

		void SetVoiceFileCueName(string cueName);
		void PlayVoice(string voiceName);
		void StopVoice();
	}
}
