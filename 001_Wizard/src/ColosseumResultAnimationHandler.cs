/*
 * Owns a ColosseumResultAnimationAgent on a GameObject it creates and exposes it as the generic
 * m_resultAnimationAgent.
 */
using UnityEngine;

public class ColosseumResultAnimationHandler : IResultAnimationHandler
{
	private readonly GameObject m_resultAnimationAgentObj;

	private readonly ColosseumResultAnimationAgent m_resultAnimationAgentIns;

	public ResultAnimationAgent m_resultAnimationAgent => m_resultAnimationAgentIns;

	public ColosseumResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<ColosseumResultAnimationAgent>();
		// The battle camera is handed over at construction, before any RunUI call.
		m_resultAnimationAgentIns.GetComponent<ColosseumResultAnimationAgent>().SetBattleCamera(battleCamera);
	}

	/// <summary>
	/// Destroying the created GameObject also removes the agent component on it.
	/// </summary>
	public void Destroy()
	{
		Object.Destroy(m_resultAnimationAgentObj);
	}
}
