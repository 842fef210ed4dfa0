/*
 * Shows a label and one toggle whose starting state is read from a stored player preference. Each
 * change of the toggle writes the new value back under the same key.
 */
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;

public class DeckIntroductionCopyDialog : MonoBehaviour
{
	public string Label
	{
		set
		{
			_label.text = value;
		}
	}

	[SerializeField]
	private UILabel _label;

	[SerializeField]
	private ItemToggle _premium = null;

	private void Start()
	{
		var item = _premium;

		item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_PREMIUM_DECK_EDIT_BY_CODE), true);
		item.AddChangeCallback(() =>
			{
				var active = item.GetValue();
				PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_PREMIUM_DECK_EDIT_BY_CODE, active);
			});

		item.SetActive_SeparatorLine(true);
	}
}
