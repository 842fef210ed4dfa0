/*
 * Builds a card skill from its texts and runs it. Setup turns the target text into filter chains
 * (split on "||") and the condition text into checkers, a condition target filter, card filters or
 * a filter collection. It turns the preprocess text (split on "&&") into preprocesses, which also
 * count as checkers. Setup must run before Execute; otherwise the skill has no chains and no
 * conditions. Execute then checks CheckCondition, runs the preprocesses, gathers the targets and
 * calls the subclass's Start. Stop clears IsStarted, and buffInfoContainer keeps the buffs a
 * lasting skill gave so that they can be taken back.
 */
using Wizard.Battle.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill of a card. It is built from its texts: the timing says when it starts, the conditions
/// whether it may, the target text which cards it acts on (side, zone, card filters, then the
/// choice among them) and the option its numbers. Each Skill_* class gives the effect in Start,
/// and a lasting one takes it back in Stop.
/// </summary>
public abstract class SkillBase
{
    /// <summary>
    /// What Start acts on.
    /// </summary>
    public class CallParameter
    {
        public CallParameter(IEnumerable<BattleCardBase> targetCards, SkillProcessor skillProcessor)
        {
            this.targetCards = targetCards;
            this.skillProcessor = skillProcessor;
        }

        /// <summary>
        /// Execute passes the list it built with ToList, so Start may enumerate targetCards more
        /// than once and get the same cards each time.
        /// </summary>
        public IEnumerable<BattleCardBase> targetCards;
        public SkillProcessor skillProcessor;
    }

    /// <summary>
    /// Waits until a battle effect (and its sound) is loaded, then hands it to onLoaded.
    /// </summary>
    public class WaitEffectLoadVfx : VfxBase
    {
        readonly IBattleResourceMgr _resourceMgr;
        readonly string _se;
        readonly Action<EffectBattle> _onLoaded;
        /// <summary>
        /// CallIfLoaded is reached from Play and from every Update; this flag makes onLoaded run
        /// only once.
        /// </summary>
        bool _isCalled;

        public WaitEffectLoadVfx(string effectPath, EffectMgr.EngineType engineType, string se, IBattleResourceMgr resourceMgr, Action<EffectBattle> onLoaded)
        {
            EffectPath = effectPath;
            EngineType = engineType;
            _se = se;
            _resourceMgr = resourceMgr;
            _onLoaded = onLoaded;
        }

        public string EffectPath { get; private set; }
        public EffectMgr.EngineType EngineType { get; private set; }
        public VfxBase LoadVfx { get; private set; }

        public override void Play()
        {
            base.Play();
            // With no effect path or no resource manager, nothing is loaded and NullVfx is played
            // in place of a load. EffectPath is passed twice to LoadEffectBattle.
            LoadVfx = string.IsNullOrEmpty(EffectPath) || _resourceMgr == null ? NullVfx.GetInstance() : _resourceMgr.LoadEffectBattle(EffectPath, EffectPath, _se);
            LoadVfx.Play();
            // Checking right after Play lets a load that is already finished end this vfx without
            // waiting for an Update.
            CallIfLoaded();
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            // The load is advanced only while it is unfinished. CallIfLoaded runs on every Update,
            // so the callback fires on the frame the load ends.
            if (LoadVfx != null && !LoadVfx.IsEnd)
            {
                LoadVfx.Update(dt, effectVfxList);
            }
            CallIfLoaded();
        }

        void CallIfLoaded()
        {
            if (_isCalled || LoadVfx == null || !LoadVfx.IsEnd)
            {
                return;
            }
            _isCalled = true;
            if (_onLoaded != null)
            {
                // With no path the callback gets null; otherwise the effect is fetched from the
                // effect manager by its path. IsEnd is set only after the callback has stored it.
                _onLoaded(string.IsNullOrEmpty(EffectPath) ? null : GameMgr.GetIns().GetEffectMgr().GetEffectBattle(EffectPath));
            }
            IsEnd = true;
        }
    }

    /// <summary>
    /// Holds one entry per target and buff that a lasting skill has given. Subclasses add entries
    /// in Start and clear them in Stop; CloneBuffInfoContainer copies entries from another skill.
    /// </summary>
    protected readonly List<BuffInfoContainer> buffInfoContainer = new List<BuffInfoContainer>();

    protected SkillBase(SkillParameter skillPrm, string option)
    {
        // All collections start empty and are filled only by Setup from SkillPrm.buildInfo.
        SkillPrm = skillPrm;
        OptionValue = new SkillOptionValue(option);
        ApplyFilterCollection = new ApplySkillFilterCollection();
        ConditionFilterCollection = new ConditionSkillFilterCollection();
        ConditionCheckerList = new List<ISkillConditionChecker>();
        ConditionCardFilterList = new List<ISkillCardFilter>();
        PreprocessList = new List<SkillPreprocessBase>();
    }

    //=========================================================
    // Properties
    //=========================================================

    public SkillParameter SkillPrm { get; private set; }
    public SkillOptionValue OptionValue { get; private set; }

    /// <summary>
    /// The filters of the target text (the first chain stands for the whole for the log texts).
    /// </summary>
    public ApplySkillFilterCollection ApplyFilterCollection { get; private set; }
    /// <summary>
    /// These Apply* properties read only the first chain. For a target text "a||b" they report a's
    /// filters only. They return null, or for the card filters a new empty list, when Setup
    /// produced no chain.
    /// </summary>
    public ISkillBattlePlayerFilter ApplyBattlePlayerFilter { get { return First(c => c.BattlePlayerFilter); } }
    public ISkillTargetFilter ApplyingTargetFilter { get { return First(c => c.TargetFilter); } }
    public List<ISkillCardFilter> ApplyCardFilterList { get { return ApplyFilterCollection.ApplyAndFilter.Count > 0 ? ApplyFilterCollection.ApplyAndFilter[0].CardFilterList : new List<ISkillCardFilter>(); } }
    public ISkillSelectFilter ApplySelectFilter { get { return First(c => c.SelectFilter); } }

    /// <summary>
    /// The conditions: checkers (including the preprocesses), variable comparisons and the card
    /// that must have taken part in the action.
    /// </summary>
    public List<ISkillConditionChecker> ConditionCheckerList { get; private set; }
    public ConditionSkillFilterCollection ConditionFilterCollection { get; private set; }
    public ISkillTargetFilter ConditionTargetFilter { get; private set; }
    public List<ISkillCardFilter> ConditionCardFilterList { get; private set; }
    public List<SkillPreprocessBase> PreprocessList { get; private set; }

    /// <summary>
    /// How the network battle records the execution of this skill; null in other battles.
    /// </summary>
    public object _executionInfoCreator;

    public virtual bool IsTargetIndicate { get { return true; } }
    public virtual bool IsAllowDestroyTarget { get { return false; } }
    /// <summary>
    /// Both checks look only at the first chain's select filter, so a user pick in a later chain
    /// does not make the skill a select skill.
    /// </summary>
    public bool IsUserSelectType { get { return ApplySelectFilter is SkillUserSelectFilter; } }
    public bool IsChoiceType { get { return ApplySelectFilter is SkillChoiceSelectFilter; } }
    /// <summary>
    /// Burial rite is recognized either by a preprocess whose runtime type name matches or by the
    /// text appearing anywhere in the option text.
    /// </summary>
    public bool IsBurialRite { get { return PreprocessList.Any(p => p.GetType().Name == "SkillPreprocessBurialRite") || OptionValue.Text.Contains("burial_rite"); } }
    public bool ResidentOverlap { get { return OptionValue.GetString(SkillFilterCreator.ContentKeyword.set) == "overlap"; } }
    public bool IsStarted { get; private set; }
    public int CallCount { get; private set; }
    /// <summary>
    /// The skill counts as random if its first chain selects at random or if it is one of the two
    /// random skill classes.
    /// </summary>
    public bool UsedRandom { get { return ApplySelectFilter is SkillRandomSelectFilter || this is Skill_random_array || this is Skill_random_count; } }
    public SkillBase GetAttachSkill { get; set; }

    /// <summary>
    /// Whether the skill writes to the battle log: not while the AI forecasts, nor for the virtual
    /// players of a simulation.
    /// </summary>
    public bool IsBattleLog
    {
        get
        {
            // The && order matters: a null selfBattlePlayer ends the check before BattleMgr is
            // read from it.
            return !BattleMgrBase.IsForecast && SkillPrm.selfBattlePlayer != null && !SkillPrm.selfBattlePlayer.BattleMgr.IsVirtualBattle && BattleLogManager.GetInstance() != null;
        }
    }

    T First<T>(Func<SkillFilterCollectionBase, T> get) where T : class
    {
        // Returns null when Setup built no chain, for example when the target text is empty.
        return ApplyFilterCollection.ApplyAndFilter.Count > 0 ? get(ApplyFilterCollection.ApplyAndFilter[0]) : null;
    }

    //=========================================================
    // Timings: non-zero when the skill starts at that timing
    //=========================================================

    uint Timing(string name)
    {
        // The whole timing text must be equal to the name, so a skill matches a single timing. The
        // value is 1 on a match and 0 otherwise.
        return SkillPrm.buildInfo.Timing == name ? 1u : 0u;
    }

    public uint OnWhenPlayStart { get { return Timing("when_play"); } }
    public uint OnWhenDestroyStart { get { return Timing("when_destroy"); } }
    public uint OnWhenDestroyOtherStart { get { return Timing("when_destroy_other"); } }
    public uint OnWhenNecromance { get { return Timing("when_necromance"); } }
    public uint OnResidentStart { get { return Timing("resident"); } }
    public uint OnHandResidentStart { get { return Timing("hand_resident"); } }
    public uint OnBeforeAttackStart { get { return Timing("before_attack"); } }
    public uint OnAfterAttackStart { get { return Timing("after_attack"); } }
    public uint OnSelfTurnStartStart { get { return Timing("self_turn_start"); } }
    public uint OnSelfTurnEndStart { get { return Timing("self_turn_end"); } }
    public uint OnOpponentTurnStartStart { get { return Timing("op_turn_start"); } }
    public uint OnOpponentTurnEndStart { get { return Timing("op_turn_end"); } }
    public uint OnDisCardStart { get { return Timing("discard"); } }
    public uint OnWhenEvolveStart { get { return Timing(SkillCreator.TIMING_WHEN_EVOLVE); } }
    public uint OnWhenPlayOtherStart { get { return Timing("when_play_other"); } }
    public uint OnWhenSummonOtherStart { get { return Timing("when_summon_other"); } }
    public uint OnWhenSpellChargeStart { get { return Timing("when_spell_charge"); } }
    public uint OnInHandStart { get { return Timing("in_hand"); } }
    public uint OnWhenFightStart { get { return Timing("when_fight"); } }
    public uint OnWhenBuffStart { get { return Timing("when_buff"); } }
    public uint OnWhenReturnStart { get { return Timing("when_return"); } }
    public uint OnWhenReturnOtherStart { get { return Timing("when_return_other"); } }
    public uint OnWhenBurialRiteOther { get { return Timing("when_burial_rite_other"); } }
    public uint OnWhenBanishOther { get { return Timing("when_banish_other"); } }
    public uint OnWhenChoicePlayStart { get { return Timing("when_choice_play"); } }
    public uint OnWhenChoiceEvolveStart { get { return Timing("when_choice_evolve"); } }
    public uint OnWhenResonanceStart { get { return Timing("when_resonance"); } }
    public uint OnWhenLeave { get { return Timing("when_leave"); } }
    public uint OnWhenDraw { get { return Timing("when_draw"); } }
    public uint OnWhenDrawOtherStart { get { return Timing("when_draw_other"); } }
    public uint OnWhenDamageStart { get { return Timing("when_damage"); } }
    public uint OnWhenPpHealStart { get { return Timing("when_pp_heal"); } }
    /// <summary>
    /// OnImmediateStart and OnImmediateStopStart both test "immediate", so they are always 1
    /// together.
    /// </summary>
    public uint OnImmediateStart { get { return Timing("immediate"); } }
    public uint OnImmediateStopStart { get { return Timing("immediate"); } }

    //=========================================================
    // Building
    //=========================================================

    /// <summary>
    /// Builds the filters, conditions and preprocesses from the skill's texts.
    /// </summary>
    public virtual void Setup()
    {
        var owner = SkillPrm.ownerCard;
        // Each "||" part becomes its own chain, and empty parts are dropped: "a||||b" gives two
        // chains. A chain that gets no select filter selects every card it reaches.
        foreach (var targetText in SkillPrm.buildInfo.Target.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries))
        {
            var collection = new SkillFilterCollectionBase();
            SkillFilterCreator.Setup(collection, targetText, owner);
            if (collection.SelectFilter == null)
            {
                collection.SelectFilter = new SkillSelectAllFilter();
            }
            ApplyFilterCollection.ApplyAndFilter.Add(collection);
        }

        var infoList = new List<SkillFilterCreator.ContentInfo>();
        var conditionList = new List<string>();
        // ParseCondition splits the condition text into single conditions, and SetupCondition
        // turns each one into a checker or a filter.
        SkillCreator.ParseCondition(SkillPrm.buildInfo.Condition, ref infoList, ref conditionList);
        foreach (var condition in conditionList)
        {
            SetupCondition(condition, owner);
        }

        // Preprocesses are trimmed, and any part that Create returns null for is skipped. Each
        // preprocess goes into both lists, so Execute runs it and CheckCondition also tests it as
        // a condition.
        foreach (var preprocess in SkillPrm.buildInfo.Preprocess.Split(new[] { "&&" }, StringSplitOptions.RemoveEmptyEntries))
        {
            var created = SkillPreprocessBase.Create(this, preprocess.Trim());
            if (created != null)
            {
                PreprocessList.Add(created);
                ConditionCheckerList.Add(created);
            }
        }
    }

    void SetupCondition(string condition, BattleCardBase owner)
    {
        var info = SkillFilterCreator.ParseContent(condition);
        // A known key adds its checker and returns. "condition_target" instead sets the single
        // target filter, and a later one replaces an earlier one. play_count and necromance_count
        // keep the comparison operator together with the parsed number.
        switch (info.Key)
        {
            case "awake":
                ConditionCheckerList.Add(new SkillConditionAwake(info.Value));
                return;
            case "half_life":
                ConditionCheckerList.Add(new SkillConditionHalfLife(info.Value));
                return;
            case "resonance":
                ConditionCheckerList.Add(new SkillConditionResonance(info.Value));
                return;
            case "trigger":
                ConditionCheckerList.Add(new SkillConditionTrigger(owner, info.Value));
                return;
            case "turn":
                ConditionCheckerList.Add(new SkillConditionTurn(info.Value));
                return;
            case "play_count":
                ConditionCheckerList.Add(new SkillConditionPlayCount(SkillOptionValue.ParseInt(info.Value, null), info.Operator));
                return;
            case "necromance_count":
                ConditionCheckerList.Add(new SkillConditionNecromanceCount(SkillOptionValue.ParseInt(info.Value, null), info.Operator));
                return;
            case "attacker_is_self":
                ConditionCheckerList.Add(new SkillConditionAttakerIsSelf(owner));
                return;
            case "attacker_is_other":
                ConditionCheckerList.Add(new SkillConditionAttakerIsOther(owner));
                return;
            case "be_attacked_is_self":
                ConditionCheckerList.Add(new SkillConditionBeAttackedIsSelf(owner));
                return;
            case "be_attacked_is_other":
                ConditionCheckerList.Add(new SkillConditionBeAttackedIsOther(owner));
                return;
            case "in_hand_is_self":
                ConditionCheckerList.Add(new SkillConditionInHandIsSelf(owner));
                return;
            case "condition_target":
                ConditionTargetFilter = SkillFilterCreator.CreateTargetFilter(info.Value, owner, "0");
                return;
        }
        // Any other key is tried as a card filter. A simple condition (no "&") that yields one is
        // kept for filtering the condition target's cards. A compound condition, or one that
        // yields no card filter, goes to the filter collection.
        var cardFilter = SkillFilterCreator.CreateCardFilter(info, owner);
        if (cardFilter != null && !condition.Contains("&"))
        {
            ConditionCardFilterList.Add(cardFilter);
            return;
        }
        SkillFilterCreator.SetupCondition(ConditionFilterCollection, condition, owner);
    }

    //=========================================================
    // Conditions and targets
    //=========================================================

    /// <summary>
    /// Whether the skill may start now: every checker holds (before the card is played when
    /// isPrePlay), the variable conditions hold, and the card the action concerns passes the
    /// condition filters.
    /// </summary>
    public bool CheckCondition(BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerReadOnlyInfoPair pastPlayerInfoPair, SkillConditionCheckerOption option, bool isPrePlay)
    {
        // A null option is replaced by a default one, so callers may pass null.
        option = option ?? new SkillConditionCheckerOption();
        foreach (var checker in ConditionCheckerList)
        {
            // With isPrePlay set, each checker uses its pre-play test. The first checker that
            // fails ends the check with false.
            bool isRight = isPrePlay ? checker.IsRightPrePlay(playerInfoPair, option, isPrePlay) : checker.IsRight(playerInfoPair, option, isPrePlay);
            if (!isRight)
            {
                return false;
            }
        }
        // The variable conditions are checked against the owner card, with no target list.
        if (!ConditionFilterCollection.Filtering(playerInfoPair, null, SkillPrm.ownerCard, option, OptionValue))
        {
            return false;
        }
        if (ConditionTargetFilter != null)
        {
            // The card filters apply only when a condition target is set. The skill may then start
            // only if some card of either side survives the target filter and every card filter in
            // turn. For example, if two cards are reached and one is filtered out, one card is
            // left and the result is true.
            IEnumerable<IReadOnlyBattleCardInfo> cards = ConditionTargetFilter.Filtering(new[] { playerInfoPair.ReadOnlySelf, playerInfoPair.ReadOnlyOpponent }, option);
            foreach (var filter in ConditionCardFilterList)
            {
                cards = filter.Filtering(cards, OptionValue);
            }
            return cards.Any();
        }
        return true;
    }

    /// <summary>
    /// The cards the target text reaches, before the choice among them.
    /// </summary>
    public IEnumerable<BattleCardBase> GetSelectableCards(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
    {
        // Filter variables are set up first so that variable-based filters see the current values.
        // ToList fixes the result at call time.
        OptionValue.SetupFilterVariable(playerInfoPair, null, SkillPrm.ownerCard, false, option);
        return ApplyFilterCollection.Filtering(playerInfoPair, option, OptionValue).OfType<BattleCardBase>().ToList();
    }

    /// <summary>
    /// The targets: the reachable cards, then the choice of each chain (all, random, the user's
    /// picks ...). Dead cards are left out unless the skill allows them.
    /// </summary>
    public IEnumerable<BattleCardBase> GetTargetCards(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
    {
        option = option ?? new SkillConditionCheckerOption();
        OptionValue.SetupFilterVariable(playerInfoPair, null, SkillPrm.ownerCard, false, option);
        var result = new List<BattleCardBase>();
        foreach (var collection in ApplyFilterCollection.ApplyAndFilter)
        {
            var cards = collection.Filtering(playerInfoPair, option, OptionValue).OfType<BattleCardBase>();
            // Dead cards in play are dropped unless IsAllowDestroyTarget is set; dead cards
            // outside play are kept.
            if (!IsAllowDestroyTarget)
            {
                cards = cards.Where(c => !(c.IsInplay && c.IsDead));
            }
            // Each chain applies its own select filter (select all if it has none). Cards already
            // in result are skipped, so a card reached by two chains is a target only once.
            var select = collection.SelectFilter ?? new SkillSelectAllFilter();
            result.AddRange(select.Filtering(cards.ToList(), OptionValue, option).Where(c => !result.Contains(c)));
        }
        return result;
    }

    /// <summary>
    /// How many cards the user picks, 0 when the skill picks by itself.
    /// </summary>
    public int GetSkillSelectCount()
    {
        var select = ApplySelectFilter;
        // Only user-pick or choice skills ask for cards. A negative count from CalcCount becomes
        // 0; for example, -1 gives 0.
        if (select == null || !(IsUserSelectType || IsChoiceType))
        {
            return 0;
        }
        return Math.Max(0, select.CalcCount(OptionValue));
    }

    public IEnumerable<BattleCardBase> GetDrewCardInHand()
    {
        // Keeps only the cards from the player's last skill draw that are still in hand, fixed at
        // call time.
        return SkillPrm.selfBattlePlayer.LastSkillDrewCards.Where(c => c.IsInHand).ToList();
    }

    //=========================================================
    // Starting
    //=========================================================

    public SkillProcessor.ProcessInfo CreateProcessInfo(BattleCardBase target, bool isPlayer, SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerPair pastPlayerPair, SkillConditionCheckerOption option)
    {
        var info = new SkillProcessor.ProcessInfo(playerInfoPair, pastPlayerPair, option);
        // A null target adds the skill with no targets; otherwise it adds a one-card array. The
        // stop variant below passes null targets and true in the same place.
        info.Add(this, target == null ? null : new[] { target }, false);
        return info;
    }

    public SkillProcessor.ProcessInfo CreateStopProcessInfoResidentSkill(BattleCardBase target, bool isPlayer, SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerPair pastPlayerPair, SkillConditionCheckerOption option)
    {
        var info = new SkillProcessor.ProcessInfo(playerInfoPair, pastPlayerPair, option);
        info.Add(this, null, true);
        return info;
    }

    /// <summary>
    /// Runs the skill now: its preprocesses, then Start on its targets (or on the given ones).
    /// Returns the effect, and no effect when a condition fails or no target remains for a skill
    /// that needs one.
    /// </summary>
    public VfxBase Execute(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, SkillProcessor skillProcessor, IEnumerable<BattleCardBase> fixedTargets = null)
    {
        option = option ?? new SkillConditionCheckerOption();
        // When a condition fails, NullVfx is returned before any preprocess runs, and CallCount
        // and IsStarted stay unchanged.
        if (!CheckCondition(playerInfoPair, null, option, false))
        {
            return NullVfx.GetInstance();
        }
        var result = SequentialVfxPlayer.Create();
        // Preprocesses need a full BattlePlayerPair. When only the read-only pair was given, one
        // is built from the skill's own player and opponent.
        var pair = playerInfoPair as BattlePlayerPair ?? new BattlePlayerPair(SkillPrm.selfBattlePlayer, SkillPrm.opponentBattlePlayer);
        foreach (var preprocess in PreprocessList)
        {
            result.Register(preprocess.Start(pair, this, skillProcessor, OptionValue, option));
        }
        // Fixed targets are used as they are, without the dead-card check or any select filter.
        var targets = (fixedTargets ?? GetTargetCards(playerInfoPair, option)).ToList();
        // A skill that has target chains, finds no targets and has IsTargetIndicate set stops
        // after its preprocesses: Start is not called and CallCount is not raised. A skill with no
        // chains, or with IsTargetIndicate false, starts with an empty list.
        if (ApplyFilterCollection.ApplyAndFilter.Count > 0 && targets.Count == 0 && IsTargetIndicate)
        {
            return result;
        }
        // The call is counted, the skill is marked started and the targets are recorded on the
        // player as its last targets, all before Start runs.
        CallCount++;
        IsStarted = true;
        SkillPrm.selfBattlePlayer.SetLastTargets(targets);
        result.Register(Start(new CallParameter(targets, skillProcessor)));
        return result;
    }

    public abstract VfxWithLoading Start(CallParameter parameter);

    /// <summary>
    /// The base Stop only clears IsStarted and returns an empty effect. Overrides call it and
    /// return their own undo effect.
    /// </summary>
    public virtual VfxWithLoading Stop()
    {
        IsStarted = false;
        return NullVfxWithLoading.GetInstance();
    }

    //=========================================================
    // Helpers for the skills
    //=========================================================

    /// <summary>
    /// Adds the buff text to the card's details when the battle log is on; returns the buff, or null.
    /// </summary>
    protected BuffInfo AddBuffInfoIfNeeded(BattleCardBase card, string text)
    {
        // Returns null when the log is off or the text is empty. Callers keep this null as the
        // buff they later remove.
        if (!IsBattleLog || string.IsNullOrEmpty(text))
        {
            return null;
        }
        // The buff records the owner's base card id and this skill as its source.
        var buff = new BuffInfo(SkillPrm.ownerCard.BaseParameter.BaseCardId, text, this);
        card.AddBuffInfo(buff);
        return buff;
    }

    /// <summary>
    /// Refreshes the leader's buff view when the card is a leader in play.
    /// </summary>
    protected void UpdateClassBuffIfActive(BattleCardBase card)
    {
        var classCard = card as ClassBattleCardBase;
        // Only a leader card refreshes its buff view, and only when the log is on.
        if (classCard != null && IsBattleLog)
        {
            classCard.UpdateBuffView();
        }
    }

    /// <summary>
    /// The skill's own effect on its targets: it loads while the skill has an effect path, then
    /// flies from the owner to each target.
    /// </summary>
    protected VfxWithLoading CreateSkillEffect(IBattleResourceMgr resourceMgr, IEnumerable<BattleCardBase> targetCards, bool isWait = true)
    {
        var buildInfo = SkillPrm.buildInfo;
        // No effect path, no resource manager or an AI forecast gives an empty effect with nothing
        // to load.
        if (string.IsNullOrEmpty(buildInfo.EffectPath) || resourceMgr == null || BattleMgrBase.IsForecast)
        {
            return VfxWithLoading.Create(NullVfx.GetInstance());
        }
        EffectBattle effect = null;
        // The load callback fills effect. Each target's vfx is created inside a lambda, so it
        // reads effect when that lambda is invoked, not the null it holds here.
        var loading = new WaitEffectLoadVfx(buildInfo.EffectPath, EffectMgr.EngineType.SHURIKEN, buildInfo.EffectSe, resourceMgr, e => effect = e);
        var main = ParallelVfxPlayer.Create();
        foreach (var target in targetCards)
        {
            var targetView = target.BattleCardView;
            // Positions are passed as lambdas, so the owner's and the target's current positions
            // are read as the effect plays. All targets' effects are registered in one parallel
            // player.
            main.Register(new DelaySetupVfx(() => new SkillEffectBattleVfx(effect,
                () => SkillPrm.ownerCard.BattleCardView.Transform.position, resourceMgr,
                () => targetView.Transform.position, 0f, SkillPrm.ownerCard.IsPlayer, SkillPrm, targetView)));
        }
        return VfxWithLoading.Create(loading, main);
    }

    /// <summary>
    /// Copies the buffs this skill's source gave to the cards that are still in the list.
    /// </summary>
    public void CloneBuffInfoContainer(List<BattleCardBase> cards, SkillBase source)
    {
        foreach (var container in source.buffInfoContainer)
        {
            // Cards are matched by EquelsID rather than by reference. Entries whose card is not in
            // the list are not copied.
            var card = cards.FirstOrDefault(c => c.EquelsID(container._targetCard));
            if (card != null)
            {
                buffInfoContainer.Add(new BuffInfoContainer(card, container._buffInfo, container._intValue, container._stringValue));
            }
        }
    }
}
