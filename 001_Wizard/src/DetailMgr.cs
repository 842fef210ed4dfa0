using UnityEngine;

/// <summary>
/// The card detail panels of a battle: the main panel (with its normal, skill and field faces)
/// and the sub panel opened beside it for a card named in the first. Set in the battle scene.
/// </summary>
public class DetailMgr : MonoBehaviour
{
	public DetailPanelControl DetailPanelControl;
	public DetailPanelControl SubDetailPanelControl;
	public GameObject SubDetailPanel;
	public GameObject DetailNormal;
	public GameObject DetailSkill;
	public GameObject DetailField;

	/// <summary>
	/// Closes the main panel opened for the card (and with it the sub panel).
	/// </summary>
	public void HideDetailPanel(BattleCardBase card)
	{
		if (card == null || DetailPanelControl == null)
		{
			return;
		}
		DetailPanelControl.Hide();
	}

	/// <summary>
	/// Closes the sub panel opened for the card.
	/// </summary>
	public void HideSubDetailPanel(BattleCardBase card)
	{
		if (card == null)
		{
			return;
		}
		if (SubDetailPanelControl != null)
		{
			SubDetailPanelControl.Hide();
		}
		if (SubDetailPanel != null)
		{
			SubDetailPanel.SetActive(false);
		}
	}
}
