/*
 * Creates and owns the GameObject that hosts a rank match result agent. The camera is passed in
 * before the agent's RunUI can be used, and Destroy frees the whole object.
 */
using UnityEngine;

public class RankMatchResultAnimationHandler : IResultAnimationHandler {

	private readonly GameObject m_resultAnimationAgentObj;
	private readonly RankMatchResultAnimationAgent m_resultAnimationAgentIns;

	public RankMatchResultAnimationHandler (BattleCamera battleCamera) {
		
		m_resultAnimationAgentObj = new GameObject ();
		m_resultAnimationAgentIns =
			m_resultAnimationAgentObj.AddComponent<RankMatchResultAnimationAgent>();
		m_resultAnimationAgentIns.GetComponent<RankMatchResultAnimationAgent> ().SetBattleCamera (battleCamera);
	}

	public ResultAnimationAgent m_resultAnimationAgent {
		get {
			return m_resultAnimationAgentIns;
		}
	}

	public void Destroy() {
		
		Object.Destroy (m_resultAnimationAgentObj);
	}
}
