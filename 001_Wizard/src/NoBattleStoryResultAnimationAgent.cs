/*
 * Handles a story chapter that had no battle: it skips all result animation and only shows the
 * reward dialogs, waiting until they are dismissed. Story rewards are requested only when the
 * selected chapter has at least one reward.
 */
using UnityEngine;
using System.Collections;

public class NoBattleStoryResultAnimationAgent : ResultAnimationAgent {
	
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin) {
		if (ShowRewardDialog (battleResultControl, AreaSelectUI.GetSelectChapterData ().Reward.Length > 0)) {
			while (battleResultControl.isRewardWait) {
				yield return null;
			}
		}
	}
}
