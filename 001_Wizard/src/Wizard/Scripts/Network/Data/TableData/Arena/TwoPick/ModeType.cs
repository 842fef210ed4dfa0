/*
 * Mode number sent when asking for tournament information: battling or watching.
 */
namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 大会情報を取るときのモード
	/// </summary>
	public enum ModeType
	{
		Battle = 0,
		Watch = 1,
	}
}
