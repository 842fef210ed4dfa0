/*
 * Each battle type implements this to send the win or loss and then expose what came back. That
 * covers rank and class experience, battle points before and after, achievements, missions,
 * mission and victory rewards, and lottery data. The raw finish response is also available as
 * JsonData.
 */
using System.Collections.Generic;
using LitJson;
using Wizard;
using Wizard.Lottery;

/// <summary>
/// バトル結果の送信と、その結果(経験値、報酬、ミッション、実績)の受け取り。バトルの種類ごとに実装する。
/// </summary>
public interface IBattleResultReporter
{
	/// <summary>送信が終わったか</summary>
	bool IsEnd { get; }
	/// <summary>結果のデータを受け取れたか</summary>
	bool IsDataExist { get; }

	int RankExp { get; }
	int AfterRankExp { get; }
	int ClassExp { get; }
	int WinCount { get; }
	int RankExpBonus { get; }
	int TotalBpBefore { get; }
	int TotalBpAfter { get; }
	int TotalBpMax { get; }
	List<UserAchievement> UserAchievement { get; }
	List<UserMission> UserMission { get; }
	List<string> TotalBpRewardMessages { get; }
	List<ReceivedReward> MissionRewards { get; }
	List<ReceivedReward> VictoryRewards { get; }
	LotteryApplyData LotteryData { get; }

	/// <summary>勝敗を送る</summary>
	void Report(bool isWin);
	void Destroy();
	JsonData GetFinishResponseData();
}
