using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// ミッション画面。受けたミッション情報(Data.MissionInfo)を一覧にする。
/// 一覧はMissionBaseの行(ListItemObjs)を写してスクロールビューに並べる。
/// </summary>
public class Mission : UIBase
{
	[SerializeField] private MissionBase _missionBase;

	private static Mission _instance;

	private readonly List<NguiObjs> _items = new List<NguiObjs>();

	/// <summary>ミッション情報を受け取った後に呼ぶ。開いている画面の一覧を新しくする</summary>
	public static void UpdateMissions(NetworkTask.ResultCode error)
	{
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
	}

	protected override void onOpen()
	{
		UpdateList();
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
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
		List<UserMission> missions = detail != null ? detail.user_mission_list : new List<UserMission>();
		NguiObjs template = _missionBase.ListItemObjs;
		template.gameObject.SetActive(false);
		for (int i = _items.Count; i < missions.Count; i++)
		{
			_items.Add(NGUITools.AddChild(_missionBase.MissionScrollView.gameObject, template.gameObject).GetComponent<NguiObjs>());
		}
		for (int i = 0; i < _items.Count; i++)
		{
			bool isUsed = i < missions.Count;
			_items[i].gameObject.SetActive(isUsed);
			if (isUsed)
			{
				UserMission mission = missions[i];
				_items[i].labels[0].text = mission.mission_name;
				_items[i].labels[1].text = Mathf.Min(mission.total_count, mission.require_number) + "/" + mission.require_number;
			}
		}
		_missionBase.MissionScrollView.ResetPosition();
	}
}
