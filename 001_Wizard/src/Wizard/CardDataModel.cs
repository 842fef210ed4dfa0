namespace Wizard
{
	/// <summary>
	/// 対戦のデッキのカード1枚 (デッキ内の番号とカードID)
	/// </summary>
	public class CardDataModel
	{
		public int Index { get; set; }
		public int CardId { get; set; }
	}
}
