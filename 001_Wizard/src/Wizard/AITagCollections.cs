/*
 * Sorts the AI play tags of one virtual card into fifty per-kind collections while also keeping
 * every tag, in arrival order, in one flat list. AddTag is the single entry point: it appends to
 * AllTags first and then routes by tag type, and several related types share one collection. The
 * default constructor starts the flat list and every collection empty. The copy constructor builds
 * each of them from its counterpart in another instance, so tags added to a copy never reach the
 * source's flat list. HasWhenHealTags and GetTags only read that state.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Every tag collection of one virtual card, each holding the tags of its kinds. Tags of other
    /// kinds stay only in AllTags, where the queries look them up.
    /// </summary>
    public class AITagCollections
    {
        /// <summary>
        /// Starts with no tags: AllTags and each collection are new, so GetTags returns an empty
        /// list for any type until AddTag is called.
        /// </summary>
        public AITagCollections()
        {
            // The flat list is the one place that keeps tags of types the AddTag switch does not
            // route, and the one that GetTags reads.
            AllTags = new List<AIPlayTag>();
            AddDeckTags = new AddDeckTagCollection();
            AllyClashDamageTags = new AllyClashDamageTagCollection();
            AllyPlayBonusTags = new AllyPlayBonusTagCollection();
            AttackBounceTags = new AttackBounceTagCollection();
            AttackBuffTags = new AttackBuffTagCollection();
            AttackByLifeTags = new AttackByLifeTagCollection();
            AttackDamageTags = new AttackDamageTagCollection();
            AttackDestroyDamageTags = new AttackDestroyDamageTagCollection();
            AttackDestroyTags = new AttackDestroyTagCollection();
            BattleBonusRateTags = new BattleBonusRateTagCollection();
            BattleBonusTags = new BattleBonusTagCollection();
            BounceBonusTags = new BounceBonusTagCollection();
            BreakBeforePlayTags = new BreakBeforePlayTagCollection();
            BreakBonusTags = new BreakBonusTagCollection();
            BreakBuffTags = new BreakBuffTagCollection();
            BreakDamageTags = new BreakDamageTagCollection();
            BreakDestroyTags = new BreakDestroyTagCollection();
            BreakFirstTags = new BreakFirstTagCollection();
            BreakLastTags = new BreakLastTagCollection();
            ClashTags = new ClashTagCollection();
            CostBonusTags = new CostBonusTagCollection();
            DamageToAllTags = new DamageToAllTagCollection();
            DestroyAttackerAtTurnEndTags = new DestroyAttackerAtTurnEndTagCollection();
            EmoOnTurnEndTags = new EmoOnTurnEndTagCollection();
            EnemyBattleBonusRateTags = new EnemyBattleBonusRateTagCollection();
            EnemyBattleBonusTags = new EnemyBattleBonusTagCollection();
            EnemyEvoBonusTags = new EnemyEvoBonusTagCollection();
            EnemyPlayBonusTags = new EnemyPlayBonusTagCollection();
            EngagePreBuffTags = new EngagePreBuffTagCollection();
            EngagePreDamageTags = new EngagePreDamageTagCollection();
            EngagePreDebuffTags = new EngagePreDebuffTagCollection();
            EvoBanishTags = new EvoBanishTagCollection();
            EvoBonusTags = new EvoBonusTagCollection();
            EvoBuffTags = new EvoBuffTagCollection();
            EvoEvoTags = new EvoEvoTagCollection();
            EvoTokenTags = new EvoTokenTagCollection();
            FanfareBonusTags = new FanfareBonusTagCollection();
            FirstEvoTags = new FirstEvoTagCollection();
            GiveQuickTags = new GiveQuickTagCollection();
            GiveTagTags = new GiveTagTagCollection();
            HealBuffTags = new HealBuffTagCollection();
            HealDamageTags = new HealDamageTagCollection();
            PlaySkipTags = new PlaySkipTagCollection();
            PlayoutTargetTags = new PlayoutTargetTagCollection();
            SummonBuffTags = new SummonBuffTagCollection();
            SummonEvoTags = new SummonEvoTagCollection();
            SummonRushTags = new SummonRushTagCollection();
            SummonTags = new SummonTagCollection();
            TargetTags = new TargetTagCollection();
            TurnEndTags = new TurnEndTagCollection();
        }

        /// <summary>
        /// param must not be null, because its AllTags is read first and a null param throws
        /// NullReferenceException before any property is set.
        /// </summary>
        public AITagCollections(AITagCollections param)
        {
            // The List copy constructor makes a new list that holds the same tag references in the
            // same order, so the copy starts with the tags param had at this moment, and later
            // additions to either list stay apart.
            AllTags = new List<AIPlayTag>(param.AllTags);
            // Each per-kind collection is rebuilt from the matching collection of param; leaving a
            // line out here would leave that property null on every copy, and the next AddTag
            // routed to it would throw.
            AddDeckTags = new AddDeckTagCollection(param.AddDeckTags);
            AllyClashDamageTags = new AllyClashDamageTagCollection(param.AllyClashDamageTags);
            AllyPlayBonusTags = new AllyPlayBonusTagCollection(param.AllyPlayBonusTags);
            AttackBounceTags = new AttackBounceTagCollection(param.AttackBounceTags);
            AttackBuffTags = new AttackBuffTagCollection(param.AttackBuffTags);
            AttackByLifeTags = new AttackByLifeTagCollection(param.AttackByLifeTags);
            AttackDamageTags = new AttackDamageTagCollection(param.AttackDamageTags);
            AttackDestroyDamageTags = new AttackDestroyDamageTagCollection(param.AttackDestroyDamageTags);
            AttackDestroyTags = new AttackDestroyTagCollection(param.AttackDestroyTags);
            BattleBonusRateTags = new BattleBonusRateTagCollection(param.BattleBonusRateTags);
            BattleBonusTags = new BattleBonusTagCollection(param.BattleBonusTags);
            BounceBonusTags = new BounceBonusTagCollection(param.BounceBonusTags);
            BreakBeforePlayTags = new BreakBeforePlayTagCollection(param.BreakBeforePlayTags);
            BreakBonusTags = new BreakBonusTagCollection(param.BreakBonusTags);
            BreakBuffTags = new BreakBuffTagCollection(param.BreakBuffTags);
            BreakDamageTags = new BreakDamageTagCollection(param.BreakDamageTags);
            BreakDestroyTags = new BreakDestroyTagCollection(param.BreakDestroyTags);
            BreakFirstTags = new BreakFirstTagCollection(param.BreakFirstTags);
            BreakLastTags = new BreakLastTagCollection(param.BreakLastTags);
            ClashTags = new ClashTagCollection(param.ClashTags);
            CostBonusTags = new CostBonusTagCollection(param.CostBonusTags);
            DamageToAllTags = new DamageToAllTagCollection(param.DamageToAllTags);
            DestroyAttackerAtTurnEndTags = new DestroyAttackerAtTurnEndTagCollection(param.DestroyAttackerAtTurnEndTags);
            EmoOnTurnEndTags = new EmoOnTurnEndTagCollection(param.EmoOnTurnEndTags);
            EnemyBattleBonusRateTags = new EnemyBattleBonusRateTagCollection(param.EnemyBattleBonusRateTags);
            EnemyBattleBonusTags = new EnemyBattleBonusTagCollection(param.EnemyBattleBonusTags);
            EnemyEvoBonusTags = new EnemyEvoBonusTagCollection(param.EnemyEvoBonusTags);
            EnemyPlayBonusTags = new EnemyPlayBonusTagCollection(param.EnemyPlayBonusTags);
            EngagePreBuffTags = new EngagePreBuffTagCollection(param.EngagePreBuffTags);
            EngagePreDamageTags = new EngagePreDamageTagCollection(param.EngagePreDamageTags);
            EngagePreDebuffTags = new EngagePreDebuffTagCollection(param.EngagePreDebuffTags);
            EvoBanishTags = new EvoBanishTagCollection(param.EvoBanishTags);
            EvoBonusTags = new EvoBonusTagCollection(param.EvoBonusTags);
            EvoBuffTags = new EvoBuffTagCollection(param.EvoBuffTags);
            EvoEvoTags = new EvoEvoTagCollection(param.EvoEvoTags);
            EvoTokenTags = new EvoTokenTagCollection(param.EvoTokenTags);
            FanfareBonusTags = new FanfareBonusTagCollection(param.FanfareBonusTags);
            FirstEvoTags = new FirstEvoTagCollection(param.FirstEvoTags);
            GiveQuickTags = new GiveQuickTagCollection(param.GiveQuickTags);
            GiveTagTags = new GiveTagTagCollection(param.GiveTagTags);
            HealBuffTags = new HealBuffTagCollection(param.HealBuffTags);
            HealDamageTags = new HealDamageTagCollection(param.HealDamageTags);
            PlaySkipTags = new PlaySkipTagCollection(param.PlaySkipTags);
            PlayoutTargetTags = new PlayoutTargetTagCollection(param.PlayoutTargetTags);
            SummonBuffTags = new SummonBuffTagCollection(param.SummonBuffTags);
            SummonEvoTags = new SummonEvoTagCollection(param.SummonEvoTags);
            SummonRushTags = new SummonRushTagCollection(param.SummonRushTags);
            SummonTags = new SummonTagCollection(param.SummonTags);
            TargetTags = new TargetTagCollection(param.TargetTags);
            TurnEndTags = new TurnEndTagCollection(param.TurnEndTags);
        }

        /// <summary>
        /// Every tag ever added, duplicates included, in AddTag order; GetTags filters this list
        /// rather than the per-kind collections.
        /// </summary>
        public List<AIPlayTag> AllTags { get; private set; }

        /// <summary>
        /// Each property below is assigned only in the two constructors, because the setters are
        /// private, so a reference taken to one stays this instance's live collection; a new
        /// collection needs a line in both constructors, a property and a case in AddTag.
        /// </summary>
        public AddDeckTagCollection AddDeckTags { get; private set; }
        public AllyClashDamageTagCollection AllyClashDamageTags { get; private set; }
        public AllyPlayBonusTagCollection AllyPlayBonusTags { get; private set; }
        public AttackBounceTagCollection AttackBounceTags { get; private set; }
        public AttackBuffTagCollection AttackBuffTags { get; private set; }
        public AttackByLifeTagCollection AttackByLifeTags { get; private set; }
        public AttackDamageTagCollection AttackDamageTags { get; private set; }
        public AttackDestroyDamageTagCollection AttackDestroyDamageTags { get; private set; }
        public AttackDestroyTagCollection AttackDestroyTags { get; private set; }
        public BattleBonusRateTagCollection BattleBonusRateTags { get; private set; }
        public BattleBonusTagCollection BattleBonusTags { get; private set; }
        public BounceBonusTagCollection BounceBonusTags { get; private set; }
        public BreakBeforePlayTagCollection BreakBeforePlayTags { get; private set; }
        public BreakBonusTagCollection BreakBonusTags { get; private set; }
        public BreakBuffTagCollection BreakBuffTags { get; private set; }
        public BreakDamageTagCollection BreakDamageTags { get; private set; }
        public BreakDestroyTagCollection BreakDestroyTags { get; private set; }
        public BreakFirstTagCollection BreakFirstTags { get; private set; }
        public BreakLastTagCollection BreakLastTags { get; private set; }
        public ClashTagCollection ClashTags { get; private set; }
        public CostBonusTagCollection CostBonusTags { get; private set; }
        public DamageToAllTagCollection DamageToAllTags { get; private set; }
        public DestroyAttackerAtTurnEndTagCollection DestroyAttackerAtTurnEndTags { get; private set; }
        public EmoOnTurnEndTagCollection EmoOnTurnEndTags { get; private set; }
        public EnemyBattleBonusRateTagCollection EnemyBattleBonusRateTags { get; private set; }
        public EnemyBattleBonusTagCollection EnemyBattleBonusTags { get; private set; }
        public EnemyEvoBonusTagCollection EnemyEvoBonusTags { get; private set; }
        public EnemyPlayBonusTagCollection EnemyPlayBonusTags { get; private set; }
        public EngagePreBuffTagCollection EngagePreBuffTags { get; private set; }
        public EngagePreDamageTagCollection EngagePreDamageTags { get; private set; }
        public EngagePreDebuffTagCollection EngagePreDebuffTags { get; private set; }
        public EvoBanishTagCollection EvoBanishTags { get; private set; }
        public EvoBonusTagCollection EvoBonusTags { get; private set; }
        public EvoBuffTagCollection EvoBuffTags { get; private set; }
        public EvoEvoTagCollection EvoEvoTags { get; private set; }
        public EvoTokenTagCollection EvoTokenTags { get; private set; }
        public FanfareBonusTagCollection FanfareBonusTags { get; private set; }
        public FirstEvoTagCollection FirstEvoTags { get; private set; }
        public GiveQuickTagCollection GiveQuickTags { get; private set; }
        public GiveTagTagCollection GiveTagTags { get; private set; }
        public HealBuffTagCollection HealBuffTags { get; private set; }
        public HealDamageTagCollection HealDamageTags { get; private set; }
        public PlaySkipTagCollection PlaySkipTags { get; private set; }
        public PlayoutTargetTagCollection PlayoutTargetTags { get; private set; }
        public SummonBuffTagCollection SummonBuffTags { get; private set; }
        public SummonEvoTagCollection SummonEvoTags { get; private set; }
        public SummonRushTagCollection SummonRushTags { get; private set; }
        public SummonTagCollection SummonTags { get; private set; }
        public TargetTagCollection TargetTags { get; private set; }
        public TurnEndTagCollection TurnEndTags { get; private set; }

        /// <summary>
        /// Registers tag in AllTags and then, by tag.Type, in at most one collection, because every
        /// case calls one AddTag and breaks; a type with no case stays only in AllTags, and adding
        /// the same tag twice stores it twice in AllTags.
        /// </summary>
        public void AddTag(AIPlayTag tag)
        {
            // Appending before the switch keeps AllTags complete even for types the switch does
            // not route, so GetTags still finds them.
            AllTags.Add(tag);
            switch (tag.Type)
            {
                case AIPlayTagType.AddDeck:
                    AddDeckTags.AddTag(tag);
                    break;
                // AllyClashDamage keeps its own collection, apart from ClashTags below, which
                // takes the other clash types.
                case AIPlayTagType.AllyClashDamage:
                    AllyClashDamageTags.AddTag(tag);
                    break;
                case AIPlayTagType.AllyPlayBonus:
                    AllyPlayBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackBounce:
                    AttackBounceTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackBuff:
                    AttackBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackByLife:
                    AttackByLifeTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackDamage:
                    AttackDamageTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackDestroyDamage:
                    AttackDestroyDamageTags.AddTag(tag);
                    break;
                case AIPlayTagType.AttackDestroy:
                    AttackDestroyTags.AddTag(tag);
                    break;
                // MemberBattleBonusRate shares the collection with BattleBonusRate, so
                // BattleBonusRateTags cannot tell them apart;
                // GetTags(AIPlayTagType.MemberBattleBonusRate) returns only the member kind.
                case AIPlayTagType.BattleBonusRate:
                case AIPlayTagType.MemberBattleBonusRate:
                    BattleBonusRateTags.AddTag(tag);
                    break;
                // Likewise MemberBattleBonus joins BattleBonus in one collection.
                case AIPlayTagType.BattleBonus:
                case AIPlayTagType.MemberBattleBonus:
                    BattleBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.BounceBonus:
                    BounceBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakBeforePlay:
                    BreakBeforePlayTags.AddTag(tag);
                    break;
                // The Break type is the one that fills BreakBonusTags.
                case AIPlayTagType.Break:
                    BreakBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakBuff:
                    BreakBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakDamage:
                    BreakDamageTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakDestroy:
                    BreakDestroyTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakFirst:
                    BreakFirstTags.AddTag(tag);
                    break;
                case AIPlayTagType.BreakLast:
                    BreakLastTags.AddTag(tag);
                    break;
                // Both clash outcomes, damage and destroy, share ClashTags.
                case AIPlayTagType.ClashDamage:
                case AIPlayTagType.ClashDestroy:
                    ClashTags.AddTag(tag);
                    break;
                case AIPlayTagType.CostBonus:
                    CostBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.DamageToAll:
                    DamageToAllTags.AddTag(tag);
                    break;
                case AIPlayTagType.DestroyAttackerAtTurnEnd:
                    DestroyAttackerAtTurnEndTags.AddTag(tag);
                    break;
                // The EmoteOnTurnEnd type is the one that fills EmoOnTurnEndTags.
                case AIPlayTagType.EmoteOnTurnEnd:
                    EmoOnTurnEndTags.AddTag(tag);
                    break;
                // The Enemy bonus types keep collections apart from their ally counterparts,
                // unlike the Member types, which merge into them.
                case AIPlayTagType.EnemyBattleBonusRate:
                    EnemyBattleBonusRateTags.AddTag(tag);
                    break;
                case AIPlayTagType.EnemyBattleBonus:
                    EnemyBattleBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.EnemyEvoBonus:
                    EnemyEvoBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.EnemyPlayBonus:
                    EnemyPlayBonusTags.AddTag(tag);
                    break;
                // EngagePreSelfBuff shares EngagePreBuffTags with EngagePreBuff, so readers of
                // that collection get both kinds.
                case AIPlayTagType.EngagePreBuff:
                case AIPlayTagType.EngagePreSelfBuff:
                    EngagePreBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.EngagePreDamage:
                    EngagePreDamageTags.AddTag(tag);
                    break;
                case AIPlayTagType.EngagePreDebuff:
                    EngagePreDebuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.EvoBanish:
                    EvoBanishTags.AddTag(tag);
                    break;
                // MemberEvoBonus joins EvoBonus, as the member battle bonus types do above;
                // EnemyEvoBonus has its own collection.
                case AIPlayTagType.EvoBonus:
                case AIPlayTagType.MemberEvoBonus:
                    EvoBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.EvoBuff:
                    EvoBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.EvoEvo:
                    EvoEvoTags.AddTag(tag);
                    break;
                case AIPlayTagType.EvoToken:
                    EvoTokenTags.AddTag(tag);
                    break;
                case AIPlayTagType.FanfareBonus:
                    FanfareBonusTags.AddTag(tag);
                    break;
                case AIPlayTagType.FirstEvo:
                    FirstEvoTags.AddTag(tag);
                    break;
                case AIPlayTagType.GiveQuick:
                    GiveQuickTags.AddTag(tag);
                    break;
                case AIPlayTagType.GiveTag:
                    GiveTagTags.AddTag(tag);
                    break;
                // HealBuff and HealDamage are the two types that HasWhenHealTags checks.
                case AIPlayTagType.HealBuff:
                    HealBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.HealDamage:
                    HealDamageTags.AddTag(tag);
                    break;
                // Three skip variants share PlaySkipTags; to look at one variant alone, use
                // GetTags with that type.
                case AIPlayTagType.PlaySkip:
                case AIPlayTagType.PlaySkipWithEvo:
                case AIPlayTagType.PlaySkipEnemy:
                    PlaySkipTags.AddTag(tag);
                    break;
                case AIPlayTagType.PlayoutTarget:
                    PlayoutTargetTags.AddTag(tag);
                    break;
                case AIPlayTagType.SummonBuff:
                    SummonBuffTags.AddTag(tag);
                    break;
                case AIPlayTagType.SummonEvo:
                    SummonEvoTags.AddTag(tag);
                    break;
                case AIPlayTagType.SummonRush:
                    SummonRushTags.AddTag(tag);
                    break;
                // SummonTags holds only the SummonDamage and SummonBarrier types; SummonBuff,
                // SummonEvo and SummonRush each have their own collection.
                case AIPlayTagType.SummonDamage:
                case AIPlayTagType.SummonBarrier:
                    SummonTags.AddTag(tag);
                    break;
                // IgnoreTarget tags share TargetTags with Target tags, so a reader of TargetTags
                // sees both kinds together.
                case AIPlayTagType.Target:
                case AIPlayTagType.IgnoreTarget:
                    TargetTags.AddTag(tag);
                    break;
                // Five turn-end effects, destroy, banish, damage, heal and metamorphose, share
                // TurnEndTags; DestroyAttackerAtTurnEnd is routed to its own collection above.
                case AIPlayTagType.TurnEndDestroy:
                case AIPlayTagType.TurnEndBanish:
                case AIPlayTagType.TurnEndDamage:
                case AIPlayTagType.TurnEndHeal:
                case AIPlayTagType.TurnEndMetamorphose:
                    TurnEndTags.AddTag(tag);
                    break;
            }
        }

        /// <summary>
        /// True when the card reacts to a heal (HealBuff or HealDamage).
        /// </summary>
        public bool HasWhenHealTags()
        {
            // True when either heal collection reports HasTag; AddTag fills them from the HealBuff
            // and HealDamage types, and the copy constructor from another instance.
            return HealBuffTags.HasTag || HealDamageTags.HasTag;
        }

        /// <summary>
        /// The tags of one kind, in the order they were added.
        /// </summary>
        public List<AIPlayTag> GetTags(AIPlayTagType type)
        {
            // FindAll walks the whole of AllTags and returns a new list, empty when nothing
            // matches, that the caller may change freely; for example, after a BattleBonus tag and
            // then a MemberBattleBonus tag are added, GetTags(AIPlayTagType.BattleBonus) returns
            // one tag though BattleBonusTags received both.
            return AllTags.FindAll(t => t.Type == type);
        }
    }
}
