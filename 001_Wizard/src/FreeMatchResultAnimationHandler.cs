/*
 * Owns a FreeMatchResultAnimationAgent on a GameObject it creates and exposes it as the generic
 * m_resultAnimationAgent.
 */
using UnityEngine;

public class FreeMatchResultAnimationHandler : IResultAnimationHandler
{
	private readonly GameObject m_resultAnimationAgentObj;

	private readonly FreeMatchResultAnimationAgent m_resultAnimationAgentIns;

	public ResultAnimationAgent m_resultAnimationAgent => m_resultAnimationAgentIns;

	public FreeMatchResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<FreeMatchResultAnimationAgent>();
		// The battle camera is handed over at construction, before the agent is used.
		m_resultAnimationAgentIns.GetComponent<FreeMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
	}

	/// <summary>
	/// Destroying the created GameObject also removes the agent component on it.
	/// </summary>
	public void Destroy()
	{
		Object.Destroy(m_resultAnimationAgentObj);
	}
}
