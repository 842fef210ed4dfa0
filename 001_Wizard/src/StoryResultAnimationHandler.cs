/*
 * Creates a new GameObject with a StoryResultAnimationAgent on it, gives the agent the battle
 * camera, and exposes it through m_resultAnimationAgent. Destroy removes that object, and with it
 * the agent.
 */
using UnityEngine;

/// <summary>
/// ストーリー用リザルト演出担当クラス
/// </summary>
public class StoryResultAnimationHandler : IResultAnimationHandler
{
	/// <summary>
	/// リザルト演出を担当する<see cref="GameObject">のインスタンス
	/// </summary>
	private readonly GameObject m_resultAnimationAgentObj;

	/// <summary>
	/// リザルト演出を担当する<see cref="ResultAnimationAgent">のインスタンス
	/// </summary>
	private readonly StoryResultAnimationAgent m_resultAnimationAgentIns;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="battleCamera">バトルのカメラ</param>
	public StoryResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<StoryResultAnimationAgent>();
		// The camera is set here, before RunUI can run, because RunUI hides its cut-in camera at
		// the start.
		m_resultAnimationAgentIns.GetComponent<StoryResultAnimationAgent>().SetBattleCamera(battleCamera);
	}

	public ResultAnimationAgent m_resultAnimationAgent
	{
		get { return m_resultAnimationAgentIns; }
	}

	/// <summary>
	/// インスタンスを破棄する
	/// </summary>
	public void Destroy()
	{
		Object.Destroy(m_resultAnimationAgentObj);
	}
}
