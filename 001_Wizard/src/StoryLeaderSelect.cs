/*
 * Holds the story leader-selection entries and can list their class ids in ascending order.
 */
using System.Collections.Generic;
using System.Linq;

public class StoryLeaderSelect : HeaderData
{
	private List<StoryLeaderSelectData> _dataList = new List<StoryLeaderSelectData>();
	public List<StoryLeaderSelectData> DataList {
		get { return this._dataList; }
	}
	public int LeaderCount { get; set; }

	/// <summary>
	/// Reads each entry's ClassId, which does one data-manager lookup per entry, then sorts
	/// ascending. Duplicates are kept, and an empty list gives an empty result.
	/// </summary>
	public List<int> GetSortedClassIdList()
	{
		return this._dataList.Select(leader => leader.ClassId)
							 .OrderBy(classId => classId)
							 .ToList();
	}
}

public class StoryLeaderSelectData
{
	public int ClassId {
		get {
			// This is computed from CharaId through the global data manager on every read and is
			// never stored.
			return GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(this.CharaId).class_id; 			
		}
	}
	public int CharaId { get; set; }
	public bool	IsFinished { get; set; }
	public int CurrentChapter { get; set; }
}
