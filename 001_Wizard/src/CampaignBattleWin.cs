using System;
using LitJson;

/// <summary>
/// The grade of the treasure box of the battle-win campaign.
/// </summary>
public enum BOX_GRADE
{
	NONE = 0,
	BRONZE,
	SILVER,
	GOLD,
	LEGEND,
}

/// <summary>
/// The battle-win campaign of the home screen: wins fill treasure boxes until the campaign's end.
/// Read from the "treasure_info" of the home screen's reply.
/// </summary>
public class CampaignBattleWin
{
	public CampaignBattleWin()
	{
		Clear();
	}

	public BOX_GRADE BoxGrade { get; private set; }
	public int GetBoxNum { get; private set; }
	public int MaxBoxNum { get; private set; }
	public long EndUnixTime { get; private set; }

	/// <summary>
	/// Whether a campaign is running now.
	/// </summary>
	public bool IsInSessionCampaign
	{
		get { return EndUnixTime > DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}

	public void Parse(JsonData treasureInfo)
	{
		BoxGrade = (BOX_GRADE)GetInt(treasureInfo, "box_grade");
		GetBoxNum = GetInt(treasureInfo, "get_box_num");
		MaxBoxNum = GetInt(treasureInfo, "max_box_num");
		EndUnixTime = GetInt(treasureInfo, "end_time");
	}

	public void Clear()
	{
		BoxGrade = BOX_GRADE.NONE;
		GetBoxNum = 0;
		MaxBoxNum = 0;
		EndUnixTime = 0;
	}

	/// <summary>
	/// The campaign ended while the home screen was shown.
	/// </summary>
	public void OnFinishCanpaignTime()
	{
		Clear();
	}

	static int GetInt(JsonData data, string key)
	{
		int value;
		return data != null && data.IsObject && data.Keys.Contains(key) && data[key] != null && int.TryParse(data[key].ToString(), out value) ? value : 0;
	}
}
