/*
 * Forwards Unity lifecycle callbacks to a battle manager. Each frame advances the manager by the
 * frame's delta time, and application pause and focus changes become Pause or Resume calls, except
 * while the current phase is a LoadingPhase or OpeningPhase. SetBattleMgr must be called before
 * the first Update. HasFocus keeps the latest pause or focus state, and enable, disable, pause and
 * focus events are added to the trace log.
 */
using System;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Phase;

public class UnityEventAgent : MonoBehaviour
{
	/// <summary>
	/// APP 是否是活躍狀態
	/// </summary>
	public bool HasFocus { get; private set; }

	private BattleMgrBase m_battleMgr;

    private Action ResetTouchable;

    public UnityEventAgent()
	{
		// Starts out focused until Unity reports a pause or focus change.
		HasFocus = true;
	}

	public void SetBattleMgr(BattleMgrBase battleMgr)
	{
		m_battleMgr = battleMgr;
	}

	private void Update()
	{
		m_battleMgr.Update(Time.deltaTime);
	}

	private void OnDisable()
	{
		LocalLog.AccumulateLastTraceLog("【UnityEventAgent】Object is Disabled");
	}

	private void OnEnable()
	{
		LocalLog.AccumulateLastTraceLog("【UnityEventAgent】Object is Enabled");
	}

	private void OnApplicationPause(bool pause)
	{
		if (IsSkipPause())
		{
			return;
		}

		if (m_battleMgr != null)
		{
			LocalLog.AccumulateLastTraceLog("【UnityEventAgent】OnApplicationPause is called!! isPause：" + pause + "【Phase】：" + m_battleMgr.GetCurrentPhase());
		}

		HasFocus = !pause;

		if (pause)
		{
			m_battleMgr.Pause();
		}
		else
		{
			m_battleMgr.Resume();
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (IsSkipPause())
		{
			return;
		}

		if (m_battleMgr != null)
		{
			LocalLog.AccumulateLastTraceLog("【UnityEventAgent】OnApplicationFocus is called!! isFocus：" + focus + "【Phase】：" + m_battleMgr.GetCurrentPhase());
		}

		HasFocus = focus;

		if (focus)
		{
			// Regaining focus calls Pause before Resume, so the manager gets a Pause/Resume pair
			// even when no focus-loss event came first.
			m_battleMgr.Pause();
			m_battleMgr.Resume();
		}
		else
		{
			m_battleMgr.Pause();
		}
	}

	/// <summary>
	/// 一部の Phase では OnApplicationFocus / OnApplicationPause を Pause/Resume 処理をスキップするチェック
	/// </summary>
	private bool IsSkipPause()
	{
		// With no manager set, this returns false and the events are handled normally.
		if (m_battleMgr != null)
		{
			if (m_battleMgr.GetCurrentPhase() is LoadingPhase || m_battleMgr.GetCurrentPhase() is OpeningPhase)
			{
				return true;
			}
		}
		return false;
	}
}
