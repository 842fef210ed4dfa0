namespace Wizard.Battle.View.Vfx
{
	/// <summary>バトルのカードを描くレイヤー</summary>
	public enum Layer
	{
		/// <summary>手札のカード</summary>
		HandCard = 10,
	}
}
