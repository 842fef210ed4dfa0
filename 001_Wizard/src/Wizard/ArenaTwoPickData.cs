namespace Wizard
{
	/// <summary>
	/// 2Pickのエントリー条件
	/// </summary>
	public class ArenaTwoPickData : ArenaEntryDataBase
	{
	}
}
