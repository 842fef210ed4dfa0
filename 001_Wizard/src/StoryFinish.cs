/*
 * StoryFinish carries the story-finish detail under HeaderData. The detail's mission, achievement
 * and reward lists are read-through views onto one AchievedInfo created in the constructor.
 */
using System.Collections.Generic;

public class StoryFinish :HeaderData 
{
	public StoryFinishDetail data;
}

public class StoryFinishDetail
{
    public LitJson.JsonData _responseData;

	public int get_class_chara_experience;
	public int class_chara_experience;
	public int class_chara_level;

	/// <summary>
	/// These three properties hold no lists of their own. They return AchievedInfo's lists, which
	/// are set only by the constructor.
	/// </summary>
	public List<UserMission> achieved_mission_list { get { return this.AchievedInfo._missions; } }
	public List<UserAchievement> achieved_achievement_list { get { return this.AchievedInfo._achievements; } }
	public List<ReceivedReward> Rewards { get { return this.AchievedInfo._rewards; } }
	public AchievedInfo AchievedInfo { get; private set; }

	public StoryFinishDetail()
	{
		this.AchievedInfo = new AchievedInfo();
	}
}
