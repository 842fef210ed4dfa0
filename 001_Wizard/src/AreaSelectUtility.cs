/*
 * Static lookups over the loaded story info list, by class and chapter or by character and
 * chapter.
 */
using System.Collections.Generic;
using Wizard;

public class AreaSelectUtility
{
	public static AreaSelectUI.ChapterClearStatus GetChapterClearStatus(int classId, int chapterId)
	{
		List<StoryInfoData> classList = Data.StoryInfo.DataList.FindAll((StoryInfoData data) =>
		{
			return data.GetClassId() == classId;
		});

		StoryInfoData chapterStory = classList.Find((StoryInfoData data) =>
		{
			return data.chapter_id == chapterId;
		});
		// The class must have an entry for chapterId, because Find yields null otherwise.
		return chapterStory.ClearStatus;
	}

	public static StoryInfoData GetStoryDetailData(int charaId, int chapterId)
	{
		var chapterData = Data.StoryInfo.DataList.Find((q) => q.chara_id == charaId && q.chapter_id == chapterId);

		return chapterData;
	}
}
