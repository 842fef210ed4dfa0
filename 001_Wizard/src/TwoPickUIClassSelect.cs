/*
 * Drives the two-pick class choice. It gives the base class its root object, its asset list and
 * the candidate classes from TwoPickInfo. It wires the top bar's back button to return to MyPage
 * and sends the chosen class as an arena class-choose task.
 */
using System.Collections.Generic;

using static Wizard.Data;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using UnityEngine;


/// <summary>
///		クラス選択画面のコントローラ
/// </summary>
public class TwoPickUIClassSelect : TwoPickClassSelectBase
{
	protected override GameObject GetUIBaseGameObject()
	{
		return this.ParentObject;
	}

	protected override List<string> GetLoadAssetList()
	{
		return this.LoadAssetList;
	}


	protected override CandidateClass GetClassInfo()
	{
		return TwoPickInfo.classInfo;
	}


	protected override void SetBackButton()
	{
		// The back button is wired only when a top bar exists.
		if(this._topBar != null){
			this._topBar.SetBackButtonEvent(GetUIBaseGameObject(), UIManager.ViewScene.MyPage, null);
		}
	}

	protected override void ConnectTask(UnityEngine.GameObject sendObj, string msg, int classId)
	{
		TaskManager.GetInstance().StartArenaClassCharaChooseData(sendObj, msg, classId);
	}
}
