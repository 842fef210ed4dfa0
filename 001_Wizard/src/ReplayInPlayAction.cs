/*
 * Replays in-play selections by extending the watch behaviour, but only for the player side. Each
 * start, cancel and select override returns at once when isPlayer is false and otherwise passes
 * its arguments to the base class. Choice picks go through only when both isPlayer and isComplete
 * are true, so partial choice steps are not replayed. Completing a choice for the player starts a
 * fresh CompleteChoiceData before applying the choice override.
 */
using System.Collections.Generic;
using Cute;
using Wizard.Battle.Model;
using Wizard.Battle.View.Vfx;

public class ReplayInPlayAction : WatchInPlayAction
{
    public ReplayInPlayAction(BattleMgrBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {
    }

    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.StartSelect(actingCardIndex, isPlayer);
    }

    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.StartChoiceSelect(actingCardIndex, isPlayer);
    }

    public override void CancelSelect(bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.CancelSelect(isPlayer);
    }

    public override void CancelChoiceSelect(bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.CancelChoiceSelect(isPlayer);
    }

    public override void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer);
    }

    public override void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return;
        }
        base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer);
    }

    public override void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
    {
        // Both flags must hold: for example isPlayer true with isComplete false does nothing.
        if (isPlayer && isComplete)
        {
            base.SelectChoiceCard(selectedChoiceCardId, isEvolve, isPlayer, isComplete);
        }
    }

    public override void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
    {
        if (isPlayer)
        {
            // A new instance replaces any earlier choice data before OverrideChoicecard runs.
            CompleteChoiceDataIns = new CompleteChoiceData();
            OverrideChoicecard(isPlayer);
        }
    }

    public override void OverrideChoicecard(bool isPlayer)
    {
        if (isPlayer)
        {
            base.OverrideChoicecard(isPlayer);
        }
    }
}
