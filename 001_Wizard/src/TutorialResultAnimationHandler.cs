/*
 * Builds the tutorial result animation on a new, parentless GameObject that carries a
 * TutorialResultAnimationAgent tied to the battle camera. The agent is exposed through the
 * interface property, and Destroy disposes of the whole object.
 */
using UnityEngine;

/// <summary>
/// チュートリアル用リザルト演出担当クラス
/// </summary>
public class TutorialResultAnimationHandler : IResultAnimationHandler
{
	/// <summary>
	/// リザルト演出を担当する<see cref="GameObject">のインスタンス
	/// </summary>
	private readonly GameObject m_resultAnimationAgentObj;

	/// <summary>
	/// リザルト演出を担当する<see cref="ResultAnimationAgent">のインスタンス
	/// </summary>
	private readonly TutorialResultAnimationAgent m_resultAnimationAgentIns;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="battleCamera">バトルのカメラ</param>
	public TutorialResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<TutorialResultAnimationAgent>();
		m_resultAnimationAgentIns.GetComponent<TutorialResultAnimationAgent>().SetBattleCamera(battleCamera);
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
		// Destroying the GameObject takes the agent component with it, and the agent reference
		// kept here then compares equal to null under Unity's rules.
		Object.Destroy(m_resultAnimationAgentObj);
	}
}
