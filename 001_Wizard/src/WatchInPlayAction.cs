/*
 * Shows the in-play target and choice selections of a watched battle as queued visual effects.
 * Start methods resolve the acting card from its index and queue a sequential effect that first
 * focuses on the card and then shows the selection. Cancel methods run the base cancel and then
 * immediately stop the focus. After a selection, CreateAfterSelectVfx waits a delay that depends
 * on whether choices were made, then evolves the card while stopping the focus.
 */
using Cute;
using System.Collections.Generic;
using System.Linq;

using Wizard.Battle.Model;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Touch;

public class WatchInPlayAction : InPlayCardReflection
{
    /// <summary>
    /// Delays in seconds used by the selection effects.
    /// </summary>
    private const float DELAY_BEFORE_START_SKILL_TARGET_SELECT = 0.5f;
    private const float WAIT_TIME_BETWEEN_SELECT_AND_EVOLUTION = 0.25f;
    private const float WAIT_TIME_BETWEEN_CHOICE_AND_EVOLUTION = 0.5f;

    public WatchInPlayAction(BattleMgrBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {
    }

    protected override VfxBase CreateEvolveVfx(BattleCardBase evolvedCard, List<BattleCardBase> targetCards, bool isPlayer, List<int> choiceId, bool isChoice)
    {
        // Since && binds tighter than ||, this is true when targetCards or choiceId holds at least
        // one entry.
        if (null != targetCards && targetCards.Any() || null != choiceId && choiceId.Any())
        {
            // For the player side or an admin, an evolution with targets or choices gets an empty
            // effect; other cases use the base effect.
            if (isPlayer || GameMgr.GetIns().IsAdmin)
            {
                return NullVfx.GetInstance();
            }
        }

        return base.CreateEvolveVfx(evolvedCard, targetCards, isPlayer, choiceId, isChoice);
    }

    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        // Focus must come before the selection effect, so both go into one sequence.
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create(new VfxBase[] {});

        BattleCardBase actingCard = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);

        sequentialVfxPlayer.Register(new StartEvolutionTargetFocusVfx(actingCard.BattleCardView.GameObject));
        sequentialVfxPlayer.Register(CreateStartSelectVfx(actingCard, true));
        _battleMgr.VfxMgr.RegisterSequentialVfx(sequentialVfxPlayer);
    }

    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();

        BattleCardBase actingCard = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);

        // Only the first select skill is used; with no skills, skill is null.
        List<SkillBase> skills = GetSelectSkills(actingCard, true);
        SkillBase skill = skills.FirstOrDefault();

        sequentialVfxPlayer.Register(new StartEvolutionTargetFocusVfx(actingCard.BattleCardView.GameObject));
        sequentialVfxPlayer.Register(CreateStartChoiceSelectVfx(actingCard, skill, true));
        _battleMgr.VfxMgr.RegisterSequentialVfx(sequentialVfxPlayer);
    }

    public override void CancelSelect(bool isPlayer = true)
    {
        // No acting card means no selection is active; returning here also avoids dereferencing a
        // null card when building the stop-focus effect.
        if (null == _actingCard)
        {
            return;
        }

        base.CancelSelect(isPlayer);
        _battleMgr.VfxMgr.RegisterImmediateVfx(CreateStopEvolutionTargetFocusVfx(_actingCard));
    }

    public override void CancelChoiceSelect(bool isPlayer = true)
    {
        if (null == _actingChoiceCard)
        {
            return;
        }

        // Choice card effects are stopped and the cancel animation is played before the base
        // cancel and the focus stop.
        ChoiceUtility.StopChoiceEffects(_choiceCards);
        ChoiceUtility.PlayCancelEvolveChoiceAnimation(_choiceCards, _battleMgr);
        base.CancelChoiceSelect(isPlayer);
        _battleMgr.VfxMgr.RegisterImmediateVfx(CreateStopEvolutionTargetFocusVfx(_actingChoiceCard));
    }

    protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer = true)
    {
        // A null or empty choice list waits 0.25 seconds; a list such as [3] waits 0.5 seconds.
        float delayTime = !selectedChoiceCardIds.IsNotNullOrEmpty() ? WAIT_TIME_BETWEEN_SELECT_AND_EVOLUTION : WAIT_TIME_BETWEEN_CHOICE_AND_EVOLUTION;

        // The evolution uses the cards held in _selectedCards and runs in parallel with the end of
        // the focus effect.
        return SequentialVfxPlayer.Create(new VfxBase[]
        {
                WaitVfx.Create(delayTime),
                ParallelVfxPlayer.Create(new[]
                {
                    _operateMgr.EvolutionCard(actingCard, isPlayer, _selectedCards, selectedChoiceCardIds),
                    CreateStopEvolutionTargetFocusVfx(actingCard),
                }),
            }
        );
    }

    private VfxBase CreateStopEvolutionTargetFocusVfx(BattleCardBase actingCard)
    {
        return new StopEvolutionTargetFocasVfx(actingCard.BattleCardView.GameObject);
    }
}
