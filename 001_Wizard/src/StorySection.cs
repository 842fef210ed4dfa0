/*
 * Lists story sections and looks one up by id. Each section's data can also tell whether it is the
 * section with an extra background.
 */
using System.Collections.Generic;

public class StorySection : HeaderData
{
	public List<StorySectionData> _dataList = new List<StorySectionData>();
	public List<StorySectionData> DataList {
		get { return this._dataList; }
	}

	/// <summary>
	/// A linear scan returns the first entry whose Id matches. When none matches, a new fallback
	/// entry with Id 1 and BackGroundId 1 is returned, so callers never receive null.
	/// </summary>
	public StorySectionData GetSectionData( int sectionId ) {
		foreach( StorySectionData data in this._dataList ) {
			if( data.Id == sectionId ) {
				return data;
			}
		}
		// めったに来ない処理
		StorySectionData na = new StorySectionData();
		na.Id = 1;
		na.BackGroundId = 1;
		return na;
	}

}

public class StorySectionData
{
	public int Id {get; set;}
	public string NameNo {get; set;}
	public string Name {get; set;}
	public string ImageName {get; set;}
	public bool IsLeaderSelect {get; set;}
	public bool IsFinish {get; set;}
	public bool IsUnderMaintenance {get; set;}
	public int ReleasedCharaCount {get; set;}
	public int FinishedCharaCount {get; set;}
	public int BackGroundId {get; set;}
	public bool	IsEnableSkip { get; set; }

	public const int WAZAWAI_SECTION_ID = 1;
	const int WAZAWAI_FINAL_SECTION_ID = 2;
	/// <summary>
	/// True only when Id equals WAZAWAI_FINAL_SECTION_ID, that is 2.
	/// </summary>
	public bool IsExistExtraBackGround()
	{
		return Id == WAZAWAI_FINAL_SECTION_ID;
	}
}
