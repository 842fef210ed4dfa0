/*
 * Creates and owns the GameObject that hosts a practice result agent. The battle camera goes to
 * that agent at construction, and Destroy removes the object together with the agent.
 */
using UnityEngine;

public class PracticeResultAnimationHandler : IResultAnimationHandler {

	private readonly GameObject m_resultAnimationAgentObj;
	private readonly PracticeResultAnimationAgent m_resultAnimationAgentIns;

	public PracticeResultAnimationHandler (BattleCamera battleCamera) {
		
		m_resultAnimationAgentObj = new GameObject ();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<PracticeResultAnimationAgent>();
		m_resultAnimationAgentIns.GetComponent<PracticeResultAnimationAgent> ().SetBattleCamera (battleCamera);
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
