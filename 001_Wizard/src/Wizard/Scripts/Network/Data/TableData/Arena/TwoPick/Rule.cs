namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 大会 (ルーム) のルール番号
	/// </summary>
	public enum Rule
	{
		standard = 0,
		two_party = 1,
		beat_two_party = 2,
		standard_BO3 = 3,
		standard_BO5 = 4,
		two_party_qb = 5,
		limited_BO1 = 6,
	}
}
