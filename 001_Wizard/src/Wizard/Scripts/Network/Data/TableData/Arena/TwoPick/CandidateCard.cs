namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickで一度に選ぶ2枚の組
	/// </summary>
	public class CandidateCard
	{
		public int cardId1;
		public int cardId2;
	}
}
