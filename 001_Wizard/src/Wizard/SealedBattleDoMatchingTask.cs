/*
 * Starts sealed battle matchmaking. The constructor passes the deck number, init flag and log
 * value to DoMatchingBase, and on status 1 the shared matching setup runs.
 */
namespace Wizard
{
	/// <summary>
	/// 封印戦 / DoMatching
	/// </summary>
	public class SealedBattleDoMatchingTask : DoMatchingBase
	{
		public SealedBattleDoMatchingTask(int deckNo, int needInit, int log)
			: base()
		{
			type = ApiType.Type.ArenaSealedBattleDoMatching;
			base.SetParameter(deckNo, needInit, log);
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if(status != 1) return status;

			SettingDoMatchingData();
			return status;
		}
	}
}
