/*
 * Starts each newly entered looping state at a random point of its layer-0 clip, and OnStateExit
 * records the last state left.
 */
using UnityEngine;

namespace Wizard
{
	public class ScenarioCharacterStateMachine : StateMachineBehaviour
	{
		AnimatorStateInfo stateInfoBefore;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			var clipInfo = animator.GetCurrentAnimatorClipInfo(0)[0];

			// When this state is re-entered right after leaving itself, as the CrossFade below
			// causes, the stored hash matches and the start point is not randomized again.
			if (stateInfo.loop && stateInfo.fullPathHash != stateInfoBefore.fullPathHash)
			{
				animator.CrossFade(clipInfo.clip.name, 0, 0, Random.value);
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			stateInfoBefore = stateInfo;
		}
	}
}
