/*
 * SetUp hands over the battle manager; then the Set methods write counts, the Show and Hide
 * methods switch the panels, and the Play methods animate a change from an old to a new value,
 * with the EP ones returning the effect to play.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// リーダーの状態の表示(PP、EP、デッキ、墓地、手札の枚数)。自分と相手で実装する。
	/// </summary>
	public interface IStatusPanelControl
	{
		Vector3 EpPanelOffScreenPosition { get; }

		void SetUp(BattleMgrBase battleMgr);
		void ShowStatus();
		void ShowStatusPanelOnBattle();
		void ShowStatusPanelAlways();
		void HideStatusPanelAlways();
		void ShowPpEp(bool isPPMax);
		void HideUI();
		void SetDeck(int num);
		void SetGrave(int num);
		void SetHandCount(int num);
		void SetPp(int num, int max);
		void PlayIncreasePpAnimation(int oldPp, int newPp);
		void SetEp(int evo, int cnt);
		VfxBase PlayIncreaseMaxEpAnimation(int oldMaxEp, int newMaxEp);
		VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp);
		VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int usedEp);
		void ChangeColor(Color color, float time);
		Transform GetClassInfoAnchor();
		GameObject GetPPPanel();
		GameObject GetEPIcon();
	}
}
