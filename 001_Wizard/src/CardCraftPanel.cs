using System;
using UnityEngine;
using Wizard;

/// <summary>
/// The craft and liquefy buttons of the card detail, with what crafting costs, what liquefying
/// gives and the red ether the player has.
/// </summary>
public class CardCraftPanel : MonoBehaviour
{
	[SerializeField] private UIButton _craftButton;
	[SerializeField] private UIButton _destructButton;
	[SerializeField] private UILabel _craftCostLabel;
	[SerializeField] private UILabel _destructGetLabel;
	[SerializeField] private UILabel _haveRedEtherLabel;

	/// <summary>
	/// onCraft and onDestruct run when their button is pushed.
	/// </summary>
	public void Init(Action onCraft, Action onDestruct)
	{
		_craftButton.onClick.Clear();
		EventDelegate.Add(_craftButton.onClick, () => onCraft());
		_destructButton.onClick.Clear();
		EventDelegate.Add(_destructButton.onClick, () => onDestruct());
	}

	public void UpdateCraftPanel(CardParameter card, bool isUpdateHaveRedether)
	{
		_craftCostLabel.text = card.UseRedEther.ToString();
		_destructGetLabel.text = card.GetRedEther.ToString();
		if (isUpdateHaveRedether)
		{
			_haveRedEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
		}
	}
}
