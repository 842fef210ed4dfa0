/*
 * Story-screen data under HeaderData: a list of StoryInfoData entries returned by reference, plus
 * two settable flags.
 */
using System.Collections.Generic;

public class StoryInfo :HeaderData 
{
	private List<StoryInfoData> _dataList = new List<StoryInfoData>();
	public List<StoryInfoData> DataList {
		get { return this._dataList; }
	}
	public bool IsPreBuildDeck { get; set; }
	public bool IsStoryBattleDone { get; set; }
}
