/*
 * Drives the two-pick card choice. It gives the base class the class and skin chosen in TwoPickUI
 * and the deck and candidate cards from TwoPickInfo. It sends the picked card id as an arena
 * card-choose task and, when selection ends, moves TwoPickUI to its battle-OK step.
 */
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using Wizard;


/// <summary>
///		カード選択画面のコントローラ
/// </summary>
public class TwoPickUICardSelect : TwoPickCardSelectBase
{
	protected override CardBasePrm.ClanType GetSelectedClassId()
	{
		// The stored class id is an int and is cast to the clan enum that the base class expects.
		return (CardBasePrm.ClanType)TwoPickUI.GetInstance().selectClassId;
	}


	protected override int GetSelectedSkinId()
	{
		return TwoPickUI.GetInstance().selectSkinId;
	}


	protected override Deck GetDeckInfo()
	{
		return TwoPickInfo.deckInfo;
	}


	protected override CandidateCardInfo GetCardInfo()
	{
		return TwoPickInfo.candidateCardInfo;
	}


	protected override void CardSelectEndAction()
	{
		TwoPickUI.GetInstance().Step = TwoPickUI.STEP.SCENE_BATTLE_OK;
	}


	protected override void ConnectTask(int selectedCardId)
	{
		// The task reports back to this object under the "returnPost" message.
		TaskManager.GetInstance().StartArenaCardChooseTaskData(this.gameObject, "returnPost", 1, selectedCardId);
	}
}
