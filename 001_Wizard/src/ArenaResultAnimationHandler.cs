/*
 * Builds a fresh GameObject, attaches an ArenaResultAnimationAgent to it and gives that agent the
 * battle camera, then exposes the agent as the result animation agent. Destroy removes the
 * GameObject, and Unity destroys the agent component with it.
 */
using System;
using UnityEngine;

public class ArenaResultAnimationHandler : IResultAnimationHandler
{

	private readonly GameObject m_resultAnimationAgentObj;
	private readonly ArenaResultAnimationAgent m_resultAnimationAgentIns;

	public ArenaResultAnimationHandler(BattleCamera battleCamera)
	{
		this.m_resultAnimationAgentObj = new GameObject();
		this.m_resultAnimationAgentIns = this.m_resultAnimationAgentObj.AddComponent<ArenaResultAnimationAgent>();
        // GetComponent on the new object finds the agent added just above, so the camera goes to
        // the same instance the property returns.
        ArenaResultAnimationAgent component = this.m_resultAnimationAgentIns.GetComponent<ArenaResultAnimationAgent>();
        component.SetBattleCamera((battleCamera));
    }

	public ResultAnimationAgent m_resultAnimationAgent
	{
		get
		{
			return this.m_resultAnimationAgentIns;
		}
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(this.m_resultAnimationAgentObj);
	}
}
