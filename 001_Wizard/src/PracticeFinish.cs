/*
 * HeaderData subtype that wraps a PracticeFinishDetail payload in its data field.
 */
using LitJson;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData;
using static Wizard.NetworkDefine;

public class PracticeFinish : HeaderData
{
	public PracticeFinishDetail data;

	public PracticeFinish()
	{
	}
}
