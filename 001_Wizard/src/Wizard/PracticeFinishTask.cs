/*
 * Sends the finished practice battle's deck, result, evolve count, opponent class, difficulty,
 * format and class to the server. SetParameter fills Params before the task runs. When the base
 * parse reports a normal result, Parse fills the shared practice-finish data from the answer.
 */
namespace Wizard
{
	/// <summary>
	/// Reports the end of a practice battle; the answer becomes the practice finish result.
	/// </summary>
	public class PracticeFinishTask : BaseTask
	{
		public PracticeFinishTask()
		{
			type = ApiType.Type.PracticeFinish;
		}

		public void SetParameter(int deckId, int isWin, int evolveCount, int enemyClassId, int difficulty, Format format, int classId)
		{
			var param = new PracticeFinishTaskParam();
			param.deck_id = deckId;
			param.is_win = isWin;
			param.evolve_count = evolveCount;
			param.enemy_class_id = enemyClassId;
			param.difficulty = difficulty;
			// The format is sent as the number that Data.FormatConvertApi gives for it, not as the
			// enum value.
			param.deck_format = Data.FormatConvertApi(format);
			param.class_id = classId;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			// On any result other than normal, the earlier practice-finish data is left as it was.
			if (result != ResultNo.Normal)
			{
				return result;
			}

			var detail = new PracticeFinishDetail();
			new BattleFinishResponsProcessing().Processing(ResponseData, detail);
			Data.PracticeFinish.data = detail;
			return result;
		}

		public class PracticeFinishTaskParam : BaseParam
		{
			public int deck_id;
			public int is_win;
			public int evolve_count;
			public int enemy_class_id;
			public int difficulty;
			public int deck_format;
			public int class_id;
		}
	}
}
