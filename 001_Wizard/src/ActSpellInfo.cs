/*
 * On start, fills the serialized title label with text from the system text table.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

using static Wizard.Data;

public class ActSpellInfo : MonoBehaviour
{
	[SerializeField]
	UILabel TitleLabel;
	
    void Start()
    {
		TitleLabel.text = Wizard.Data.SystemText.Get("Battle_0118");
    }
}
