using LitJson;
using Wizard;
using Wizard.Arena;
using Wizard.CemeteryRoad;
using Wizard.MagicLoader;
using Wizard.Scripts.Network.Data.TaskData;
using Wizard.Story;
using static Wizard.NetworkDefine;
using Wizard.Scripts.Network.Story;
using Wizard.Story;
using Wizard.TaskData;
using Wizard.Item.ItemCompensation;

public class PracticeFinish : HeaderData
{
	/// <summary>
	/// Null until assigned; the constructor does not create it.
	/// </summary>
	public PracticeFinishDetail data;

	public PracticeFinish()
	{
	}
}
