namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// アリーナ (2Pick・シールド) の対戦終了の応答
	/// </summary>
	public class Finish : HeaderData
	{
		public MatchFinishBase data = new MatchFinishBase();
	}
}
