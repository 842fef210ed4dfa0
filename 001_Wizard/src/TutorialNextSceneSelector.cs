/*
 * Result screen selector for the tutorial whose constructor, Setup and Show do nothing.
 */
using UnityEngine;
using Wizard;

public class TutorialNextSceneSelector : INextSceneSelector {
    public TutorialNextSceneSelector(BattleResultNewControl battleResultControl) {
    }

    public void Setup(bool isWin, GameObject gameObject) {
    }

    public void Show() {
    }
}
