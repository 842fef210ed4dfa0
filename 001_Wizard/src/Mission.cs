/*
 * The static _instance lets network callbacks refresh whichever Mission screen is open. Every
 * reward, retire and setting request passes UpdateMissions as its callback, and that callback
 * rebuilds the list only on success and only while a screen exists. Rows are reused across
 * rebuilds: missions take the first rows and achievements follow.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// ミッション画面。受けたミッション情報(Data.MissionInfo)のミッションと実績を一覧にする。
/// 一覧はMissionBaseの行(ListItemObjs)を写してスクロールビューに並べる。行のボタンは
/// 報酬の受け取り(buttons[0]: 達成したもの、ミッションは手動受け取りの時)と破棄(buttons[1]: ミッション)。
/// 自動受け取りの切り替えは受け取り設定として送る。送った答えでミッション情報が新しくなり、一覧も新しくする。
/// </summary>
public class Mission : UIBase
{
	private const int RECEIVE_BUTTON = 0;
	private const int RETIRE_BUTTON = 1;

	[SerializeField] private MissionBase _missionBase;
	[SerializeField] private UIToggle _autoReceiveToggle;

	/// <summary>
	/// Set in onFirstStart and cleared in OnDestroy, so the static UpdateMissions can reach the
	/// open screen.
	/// </summary>
	private static Mission _instance;

	private readonly List<NguiObjs> _items = new List<NguiObjs>();

	/// <summary>ミッション情報を受け取った後に呼ぶ。開いている画面の一覧を新しくする</summary>
	public static void UpdateMissions(NetworkTask.ResultCode error)
	{
		// A failed request, or a call made when no screen is open, changes nothing.
		if (error != NetworkTask.ResultCode.Success || _instance == null)
		{
			return;
		}
		_instance.UpdateList();
	}

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
		_instance = this;
		EventDelegate.Add(_autoReceiveToggle.onChange, OnChangeAutoReceive);
	}

	protected override void onOpen()
	{
		UpdateList();
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the reference only if it is still this screen, so a destroyed older screen cannot
		// drop a newer one's reference.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public override bool IsUseCommonBackground()
	{
		return true;
	}

	private void UpdateList()
	{
		MissionInfoDetail detail = Data.MissionInfo.data;
		// With no detail, both lists are empty and isManualReceive is false, so the toggle shows
		// as on.
		List<UserMission> missions = detail != null ? detail.user_mission_list : new List<UserMission>();
		List<UserAchievement> achievements = detail != null ? detail.user_achievement_list : new List<UserAchievement>();
		bool isManualReceive = detail != null && detail.mission_receive_type == MissionInfoDetail.eMissionReceiveType.Manual;
		// Setting the value can fire OnChangeAutoReceive. That sends nothing, because the stored
		// type already matches or the detail is null.
		_autoReceiveToggle.value = !isManualReceive;
		NguiObjs template = _missionBase.ListItemObjs;
		template.gameObject.SetActive(false);
		// For example, 3 missions and 2 achievements give 5 rows. Rows 0 to 2 are missions, rows 3
		// and 4 show achievements 0 and 1, and any rows from index 5 on are hidden.
		int rowNum = missions.Count + achievements.Count;
		for (int i = _items.Count; i < rowNum; i++)
		{
			_items.Add(NGUITools.AddChild(_missionBase.MissionScrollView.gameObject, template.gameObject).GetComponent<NguiObjs>());
		}
		for (int i = 0; i < _items.Count; i++)
		{
			NguiObjs item = _items[i];
			item.gameObject.SetActive(i < rowNum);
			// Both buttons are cleared on every row, including hidden ones, so a reused row keeps
			// no handler from an earlier entry.
			item.buttons[RECEIVE_BUTTON].onClick.Clear();
			item.buttons[RETIRE_BUTTON].onClick.Clear();
			if (i < missions.Count)
			{
				// Copied to a local so each lambda captures this row's mission.
				UserMission mission = missions[i];
				SetRow(item, mission.mission_name, mission.total_count, mission.require_number, isManualReceive, true);
				item.buttons[RECEIVE_BUTTON].onClick.Add(new EventDelegate(() => ReceiveMissionReward(mission.mission_id)));
				item.buttons[RETIRE_BUTTON].onClick.Add(new EventDelegate(() => RetireMission(mission.mission_id)));
			}
			else if (i < rowNum)
			{
				UserAchievement achievement = achievements[i - missions.Count];
				// Achievements are always receivable once complete and are never retirable.
				SetRow(item, achievement.achievement_name, achievement.total_count, achievement.require_number, true, false);
				item.buttons[RECEIVE_BUTTON].onClick.Add(new EventDelegate(() => ReceiveAchievementReward(achievement.achievement_type, achievement.level)));
			}
		}
		_missionBase.MissionScrollView.ResetPosition();
	}

	private static void SetRow(NguiObjs item, string name, int count, int requireNumber, bool isReceivable, bool isRetirable)
	{
		item.labels[0].text = name;
		// The count is capped for display, so 7 of 5 shows "5/5". The receive button appears only
		// when count reaches requireNumber, so missions under auto receive never show it.
		item.labels[1].text = Mathf.Min(count, requireNumber) + "/" + requireNumber;
		item.buttons[RECEIVE_BUTTON].gameObject.SetActive(isReceivable && count >= requireNumber);
		item.buttons[RETIRE_BUTTON].gameObject.SetActive(isRetirable);
	}

	private void ReceiveMissionReward(int missionId)
	{
		MissionReceiveRewardTask task = new MissionReceiveRewardTask();
		task.SetParameter(missionId);
		// All three requests share this callback. The refresh relies on the response having
		// updated Data.MissionInfo.
		StartCoroutine(Toolbox.NetworkManager.Connect(task, UpdateMissions));
	}

	private void RetireMission(int missionId)
	{
		MissionRetireTask task = new MissionRetireTask();
		task.SetParameter(missionId);
		StartCoroutine(Toolbox.NetworkManager.Connect(task, UpdateMissions));
	}

	private void ReceiveAchievementReward(int achievementType, int level)
	{
		AchievementReceiveRewardTask task = new AchievementReceiveRewardTask();
		task.SetParameter(achievementType, level);
		StartCoroutine(Toolbox.NetworkManager.Connect(task, UpdateMissions));
	}

	/// <summary>切り替えが今の設定と違う時だけ送る(一覧を新しくする時にも呼ばれるため)</summary>
	private void OnChangeAutoReceive()
	{
		MissionInfoDetail detail = Data.MissionInfo.data;
		var receiveType = _autoReceiveToggle.value ? MissionInfoDetail.eMissionReceiveType.Auto : MissionInfoDetail.eMissionReceiveType.Manual;
		if (detail == null || detail.mission_receive_type == receiveType)
		{
			return;
		}
		// The stored type is updated before the request is sent, so toggle changes raised during
		// the later refresh hit the guard above and send nothing.
		detail.mission_receive_type = receiveType;
		MissionChangeReceiveSettingTask task = new MissionChangeReceiveSettingTask();
		task.SetParameter(receiveType);
		StartCoroutine(Toolbox.NetworkManager.Connect(task, UpdateMissions));
	}
}
