using LitJson;

namespace Wizard
{
	/// <summary>
	/// Reports the end of a story: with the battle's result when there was one, else the story
	/// alone. The class experience and what was achieved become the story finish result.
	/// </summary>
	public class StoryFinishTask : BaseTask
	{
		public StoryFinishTask()
		{
			type = ApiType.Type.StoryFinish;
		}

		public void SetParameter(int storyId, int isWin, int evolveCount, int deckId, bool isPreBuildDeck, Format format, int classId)
		{
			var param = new StoryFinishTaskParam();
			param.story_id = storyId;
			param.is_win = isWin;
			param.evolve_count = evolveCount;
			param.deck_id = deckId;
			param.is_pre_build_deck = isPreBuildDeck ? 1 : 0;
			param.deck_format = Data.FormatConvertApi(format);
			param.class_id = classId;
			Params = param;
		}

		/// <summary>
		/// A story with no battle, or one whose battle was skipped.
		/// </summary>
		public void SetParameterNoBattle(int storyId)
		{
			var param = new StoryFinishTaskParam();
			param.story_id = storyId;
			param.is_win = 1;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			var detail = new StoryFinishDetail();
			detail._responseData = ResponseData;
			if (data.Keys.Contains("class_chara_experience"))
			{
				detail.get_class_chara_experience = data["get_class_chara_experience"].ToInt();
				detail.class_chara_experience = data["class_chara_experience"].ToInt();
				detail.class_chara_level = data["class_chara_level"].ToInt();
			}
			if (data.Keys.Contains("achieved_info"))
			{
				var achieved = new AchievedInfo(data["achieved_info"]);
				detail.AchievedInfo._missions.AddRange(achieved._missions);
				detail.AchievedInfo._achievements.AddRange(achieved._achievements);
				detail.AchievedInfo._rewards.AddRange(achieved._rewards);
			}
			Data.StoryFinish.data = detail;
			return result;
		}

		public class StoryFinishTaskParam : BaseParam
		{
			public int story_id;
			public int is_win;
			public int evolve_count;
			public int deck_id;
			public int is_pre_build_deck;
			public int deck_format;
			public int class_id;
		}
	}
}
