namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// アリーナ(2Pick、封印戦)の対戦終了の結果
	/// </summary>
	public class Finish : HeaderData
	{
		public MatchFinishBase data = new MatchFinishBase();
	}
}
