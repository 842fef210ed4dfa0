namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickで一度に選ぶ2枚の組 (id は選んだときにサーバーへ送る組の番号)
	/// </summary>
	public class CandidateCard
	{
		public int id;
		public int cardId1;
		public int cardId2;
	}
}
