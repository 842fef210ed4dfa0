/*
 * Builds a virtual copy of a battle and runs simulated effects on it. A factory makes an empty
 * field, sets the AI and queries, then loads both leaders, the cards in play, the ally hand and
 * both cemeteries as virtual cards. The copy constructor clones another field's cards, so each
 * branch of a search can change its own. Script filters pick target cards: the token list is cut
 * into groups, each card is tested token by token, and MIN_ATTACK or MAX_ATTACK then narrow each
 * group. The effect methods change the chosen cards, then run the tags that react to them:
 * survived, heal and summon tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// A copy of the battle for the AI to simulate on: the two leaders, the cards in play, the AI's
    /// hand, deck counts and cemeteries as virtual cards. "Ally" is the AI's side. Nothing done here
    /// reaches the battle cards it was copied from.
    /// </summary>
    public class AIVirtualField
    {
        /// <summary>
        /// The most cards a side can have in play.
        /// </summary>
        public const int MAX_INPLAY = 5;

        /// <summary>
        /// Leaves every list empty and the pattern empty. The factories must set AI and ParamQuery
        /// before calling Load, since CreateCard reads both when it builds each card.
        /// </summary>
        private AIVirtualField()
        {
            CardListSet = new CardListsForReference();
            AllyHandCards = new List<AIVirtualCard>();
            AllyInplayCards = new List<AIVirtualCard>();
            EnemyInplayCards = new List<AIVirtualCard>();
            AllyAttackableTokenStack = new Stack<AIVirtualCard>();
            VirtualCemetery = new AIVirtualCemetery();
            BestPlayPtn = EnemyAI.EmptyPlayPtn;
            PlayPtnCostCache = new AIPlayPtnCostCache();
        }

        /// <summary>
        /// A copy of src whose cards can be changed without changing src's.
        /// </summary>
        public AIVirtualField(AIVirtualField src) : this()
        {
            // Queries, players, the pattern and the counters are taken over from src as they are.
            // The leaders and cards below get copies bound to this field, so their SelfField, last
            // words and cemetery writes go to this field.
            AI = src.AI;
            ParamQuery = src.ParamQuery;
            StyleQuery = src.StyleQuery;
            BestPlayPtn = src.BestPlayPtn;
            // This field and src share one cost cache object, so anything registered in it is seen
            // by both.
            PlayPtnCostCache = src.PlayPtnCostCache;
            AllyBattlePlayer = src.AllyBattlePlayer;
            EnemyBattlePlayer = src.EnemyBattlePlayer;
            AllyDeckCount = src.AllyDeckCount;
            OpponentDeckCount = src.OpponentDeckCount;
            AllyAddDamageFromAll = src.AllyAddDamageFromAll;
            EnemyAddDamageFromAll = src.EnemyAddDamageFromAll;
            Turn = src.Turn;
            IsAllyTurn = src.IsAllyTurn;
            IsAllyFirst = src.IsAllyFirst;
            // The cemetery gets its own lists and spent counts, but those lists hold the same card
            // objects as src's cemetery.
            VirtualCemetery = new AIVirtualCemetery(src.VirtualCemetery);

            // Leaders come first and are also registered in CardListSet, because SearchVirtualCard
            // and the member lists read CardListSet rather than these properties.
            AllyClass = new AIVirtualCard(src.AllyClass, this);
            CardListSet.AddAllyClass(AllyClass);
            EnemyClass = new AIVirtualCard(src.EnemyClass, this);
            CardListSet.AddEnemyClass(EnemyClass);
            foreach (var card in src.AllyInplayCards)
            {
                var copy = new AIVirtualCard(card, this);
                AllyInplayCards.Add(copy);
                CardListSet.AddAllyInplayCard(copy);
            }
            foreach (var card in src.EnemyInplayCards)
            {
                var copy = new AIVirtualCard(card, this);
                EnemyInplayCards.Add(copy);
                CardListSet.AddEnemyInplayCard(copy);
            }
            // Hand cards keep their order, so the indices of a play pattern point at the same
            // cards as they do in src.
            foreach (var card in src.AllyHandCards)
            {
                var copy = new AIVirtualCard(card, this);
                AllyHandCards.Add(copy);
                CardListSet.AddHandCard(copy);
            }
            // Cards that died in src are copied too, so this field's destroyed lists start as
            // src's did. The attackable token stack and the after-attack event start empty in the
            // copy.
            foreach (var card in src.CardListSet.AllyDestroyedCards)
            {
                CardListSet.AddAllyDestroyedCard(new AIVirtualCard(card, this));
            }
            foreach (var card in src.CardListSet.EnemyDestroyedCards)
            {
                CardListSet.AddEnemyDestroyedCard(new AIVirtualCard(card, this));
            }
        }

        /// <summary>
        /// A field of the pair, seen from pair.Self, for one simulation.
        /// </summary>
        public static AIVirtualField CreateTemporaryVirtualField(EnemyAI ai, AIParamQuery paramQuery, AIStyleQuery styleQuery, BattlePlayerPair pair, List<int> playPtn)
        {
            // Order matters: AI, ParamQuery and StyleQuery must be set before Load, which builds
            // the cards with the AI's tags and the query's stats rate.
            var field = new AIVirtualField();
            field.AI = ai;
            field.ParamQuery = paramQuery;
            field.StyleQuery = styleQuery;
            // A null pattern becomes EnemyAI.EmptyPlayPtn, so later code can read BestPlayPtn
            // without a null check.
            field.BestPlayPtn = playPtn ?? EnemyAI.EmptyPlayPtn;
            field.Load(pair.Self, pair.Opponent);
            return field;
        }

        /// <summary>
        /// A field of the battle that card is in, seen from the AI's side when the query has an AI,
        /// else from the card's side.
        /// </summary>
        internal static AIVirtualField CreateFieldForBattleCard(BattleCardBase card, AIParamQuery query, List<int> playPtn)
        {
            // With no query there is no AI. The field is then seen from the card's own side, and
            // its cards get no tags.
            var ai = query != null ? query.enemyAI : null;
            BattlePlayerBase self = card.SelfBattlePlayer;
            BattlePlayerBase opponent = card.OpponentBattlePlayer;
            // Example: the card's side has IsPlayer true while the AI's side has IsPlayer false.
            // The sides swap, so Ally is still the AI's side.
            if (ai != null && ai.SelfBattlePlayer != null && ai.SelfBattlePlayer.IsPlayer != self.IsPlayer)
            {
                var swap = self;
                self = opponent;
                opponent = swap;
            }
            var field = new AIVirtualField();
            field.AI = ai;
            field.ParamQuery = query;
            field.StyleQuery = ai != null ? ai.StyleQuery : null;
            field.BestPlayPtn = playPtn ?? EnemyAI.EmptyPlayPtn;
            field.Load(self, opponent);
            return field;
        }

        private void Load(BattlePlayerBase ally, BattlePlayerBase enemy)
        {
            AllyBattlePlayer = ally;
            EnemyBattlePlayer = enemy;
            // Deck counts are read once here as numbers; later changes to the battle decks do not
            // reach the field.
            AllyDeckCount = ally.DeckCardList.Count;
            OpponentDeckCount = enemy.DeckCardList.Count;
            IsAllyTurn = ally.IsSelfTurn;
            var mgr = ally.BattleMgr;
            // Without a battle manager the turn is 0 and IsAllyFirst is false.
            Turn = mgr != null ? mgr.CurrentTurn : 0;
            // IsAllyFirst holds when the manager's IsFirst flag equals the ally's IsPlayer.
            IsAllyFirst = mgr != null && mgr.IsFirst == ally.IsPlayer;

            AllyClass = CreateCard(ally.Class, true);
            CardListSet.AddAllyClass(AllyClass);
            EnemyClass = CreateCard(enemy.Class, false);
            CardListSet.AddEnemyClass(EnemyClass);
            foreach (var card in ally.InPlayCards)
            {
                var vcard = CreateCard(card, true);
                AllyInplayCards.Add(vcard);
                CardListSet.AddAllyInplayCard(vcard);
            }
            foreach (var card in enemy.InPlayCards)
            {
                var vcard = CreateCard(card, false);
                EnemyInplayCards.Add(vcard);
                CardListSet.AddEnemyInplayCard(vcard);
            }
            foreach (var card in ally.HandCardList)
            {
                var vcard = CreateCard(card, true);
                // A hand card is set off the field whatever its copied state. It then fails
                // Attackable and IsAbleEvolution, which both test IsOnField.
                vcard.IsOnField = false;
                AllyHandCards.Add(vcard);
                CardListSet.AddHandCard(vcard);
            }
            // Cemetery cards of both sides go into one list and are told apart by IsAlly.
            foreach (var card in ally.CemeteryList)
            {
                VirtualCemetery.Add(CreateCard(card, true));
            }
            foreach (var card in enemy.CemeteryList)
            {
                VirtualCemetery.Add(CreateCard(card, false));
            }
            // Marks the loaded cemetery as the state ResetAllCemetery returns to, with no cards
            // spent.
            VirtualCemetery.SaveAsInitial();
            // A pattern made for another hand keeps only the positions this hand has.
            if (!BestPlayPtn.All(i => 0 <= i && i < AllyHandCards.Count))
            {
                // Example: with three hand cards, [0, 4, 2] becomes [0, 2]. A pattern whose
                // indices are all in range is kept as the same list object.
                BestPlayPtn = BestPlayPtn.Where(i => 0 <= i && i < AllyHandCards.Count).ToList();
            }
            // Registers the pattern's costs against the ally's PP once the hand and the pattern
            // are final. It comes after the trim, so no index points past the hand.
            PlayPtnCostCache.RegistPlayPtnCostInfo(BestPlayPtn, AllyHandCards, ally.Pp);
        }

        private AIVirtualCard CreateCard(BattleCardBase card, bool isAlly)
        {
            // Cards get AI tags only when the field has an AI. The constructor puts those tags
            // into the card's tag collections and survived params.
            var vcard = new AIVirtualCard(card, this, isAlly, AI != null ? AI.GetCardTags(card) : null);
            // A rate other than 1 scales attack and max life, rounding toward zero, and max life
            // stays at least 1. Example: rate 0.5 turns a 5/3 card into 2/1, with life cut down to
            // the new max life.
            float rate = ParamQuery != null ? ParamQuery.GetBaseStatsRate(card) : 1f;
            if (rate != 1f)
            {
                vcard.ScaleStats(rate);
            }
            return vcard;
        }

        public EnemyAI AI { get; private set; }
        public AIParamQuery ParamQuery { get; private set; }
        public AIStyleQuery StyleQuery { get; private set; }
        /// <summary>
        /// Last words, survived skills and summon tags run on this field check their conditions
        /// against this pattern.
        /// </summary>
        public List<int> BestPlayPtn { get; set; }
        public AIPlayPtnCostCache PlayPtnCostCache { get; private set; }
        /// <summary>
        /// The reference lists that lookups and tag effects read: all cards, leaders with in-play
        /// cards, destroyed cards and heal tag holders. Each method here that adds a card to a
        /// field list also adds it here.
        /// </summary>
        public CardListsForReference CardListSet { get; private set; }

        public BattlePlayerBase AllyBattlePlayer { get; private set; }
        public BattlePlayerBase EnemyBattlePlayer { get; private set; }
        public AIVirtualCard AllyClass { get; private set; }
        public AIVirtualCard EnemyClass { get; private set; }
        public List<AIVirtualCard> AllyHandCards { get; private set; }
        public List<AIVirtualCard> AllyInplayCards { get; private set; }
        public List<AIVirtualCard> EnemyInplayCards { get; private set; }
        public AIVirtualCemetery VirtualCemetery { get; private set; }

        public int AllyDeckCount { get; set; }
        public int OpponentDeckCount { get; set; }
        public int AllyAddDamageFromAll { get; set; }
        public int EnemyAddDamageFromAll { get; set; }
        public int Turn { get; private set; }
        public bool IsAllyTurn { get; private set; }
        public bool IsAllyFirst { get; private set; }

        /// <summary>
        /// Ally cards that got an attack during the simulation (rush given to tokens ...), most
        /// recent on top.
        /// </summary>
        public Stack<AIVirtualCard> AllyAttackableTokenStack { get; private set; }

        /// <summary>
        /// Effects to run once the attacks on the leader have been simulated.
        /// </summary>
        public event Action OnAfterLeaderAttackSimulation;

        internal void RunAfterLeaderAttackSimulation()
        {
            // The handlers are taken and the event is cleared before they run, so each handler
            // runs once. A handler that subscribes while running is kept for the next call and is
            // not run now.
            var handler = OnAfterLeaderAttackSimulation;
            OnAfterLeaderAttackSimulation = null;
            if (handler != null) handler();
        }

        public AIVirtualCard SearchVirtualCard(BattleCardBase card)
        {
            if (card == null)
            {
                return null;
            }
            // Looks first for the virtual card copied from this very battle card. Failing that, it
            // looks for one with the same card index on the matching side. The card is ally when
            // its IsPlayer equals the ally player's, or equals false when there is no ally player.
            return CardListSet.AllCards.FirstOrDefault(c => c.BaseCard == card)
                ?? CardListSet.AllCards.FirstOrDefault(c => c.CardIndex == card.Index && c.IsAlly == (card.IsPlayer == (AllyBattlePlayer != null && AllyBattlePlayer.IsPlayer)));
        }

        /// <summary>
        /// The ally's leader and cards in play, and the hand cards of playPtn.
        /// </summary>
        public List<AIVirtualCard> GetMemberCardList(List<int> playPtn)
        {
            // Starts from the ally's leader and cards in play, as CardListSet holds them.
            var list = new List<AIVirtualCard>(CardListSet.AllyClassAndInplayCards);
            if (playPtn != null)
            {
                foreach (int index in playPtn)
                {
                    // Indices outside the hand are skipped, and an index given twice adds its card
                    // twice.
                    if (0 <= index && index < AllyHandCards.Count) list.Add(AllyHandCards[index]);
                }
            }
            return list;
        }

        /// <summary>
        /// True when a card of playPtn or in play has an IgnoreFanfareBonus tag that holds.
        /// </summary>
        public bool IsEnableIgnoreFanfareBonus(List<int> playPtn)
        {
            foreach (var card in GetMemberCardList(playPtn))
            {
                foreach (var tag in card.TagCollections.GetTags(AIPlayTagType.IgnoreFanfareBonus))
                {
                    // Stops at the first tag whose condition holds. Conditions are checked with
                    // the given pattern, not BestPlayPtn.
                    if (tag.CheckCondition(card, playPtn, ParamQuery, this)) return true;
                }
            }
            return false;
        }

        // ---- filtering ----

        /// <summary>
        /// The cards of candidates that match the filters, in candidate order. The filters are
        /// groups: each starts with a kind of card (INIT_FILTERS) and the conditions after it
        /// narrow that kind; a card matching any group matches. "Ally" in a filter is tagOwner's
        /// side. Returns null when there are no candidates.
        /// </summary>
        public List<AIVirtualCard> MultipleFiltering(List<AIVirtualCard> candidates, List<AIScriptTokenBase> filters, AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard clashTarget = null, bool isExcludeDead = false)
        {
            if (candidates == null)
            {
                // Null candidates give null, but an empty candidate list gives an empty list.
                return null;
            }
            var result = new List<AIVirtualCard>();
            // Null or empty filters make one empty group. Every card matches that group, so all
            // candidates come back.
            foreach (var group in SplitGroups(filters))
            {
                // isExcludeDead drops dead cards before any filter is tested.
                var matched = candidates.Where(c => (!isExcludeDead || !c.IsDead) && MatchGroup(c, group, tagOwner, clashTarget)).ToList();
                matched = ApplySelectors(matched, group);
                foreach (var card in matched)
                {
                    // A card that several groups match is added only once.
                    if (!result.Contains(card)) result.Add(card);
                }
            }
            // Rebuilds the result in candidate order, so the order of the groups does not change
            // the order of the output.
            return candidates.Where(result.Contains).ToList();
        }

        /// <summary>
        /// True when card matches the filters; candidates are the cards it is compared with for
        /// MIN_ATTACK and MAX_ATTACK.
        /// </summary>
        public bool CheckMatchTargetFiltering(AIVirtualCard card, List<AIVirtualCard> candidates, List<AIScriptTokenBase> filters, List<int> playPtn, AIVirtualCard tagOwner, AIVirtualCard clashTarget = null)
        {
            if (card == null)
            {
                return false;
            }
            // card is added to the candidates when missing, so MIN_ATTACK and MAX_ATTACK compare
            // it with them. Example: with candidates of attack 2 and 5, MAX_ATTACK keeps a card of
            // attack 5 but drops one of attack 4.
            var list = candidates != null ? new List<AIVirtualCard>(candidates) : new List<AIVirtualCard>();
            if (!list.Contains(card))
            {
                list.Add(card);
            }
            var matched = MultipleFiltering(list, filters, tagOwner, playPtn, clashTarget);
            return matched != null && matched.Contains(card);
        }

        /// <summary>
        /// The living cards of cards that are of targetType (a kind such as ENEMY_FOLLOWER or
        /// ENEMY_CLASS), seen from the side isAlly.
        /// </summary>
        public List<AIVirtualCard> FilterTargetedCards(AIVirtualCard tagOwner, List<AIVirtualCard> cards, AIScriptTokenArgType targetType, bool isAlly, List<int> playPtn, AIVirtualCard clashTarget)
        {
            var result = new List<AIVirtualCard>();
            foreach (var card in cards)
            {
                // Dead cards never pass.
                if (card.IsDead) continue;
                // Side is judged against isAlly, not the tag owner's side. The bound passed is 0,
                // so a bound kind such as ATK_SUP would compare with 0.
                if (MatchArgument(card, targetType, 0f, tagOwner, clashTarget, card.IsAlly == isAlly))
                {
                    result.Add(card);
                }
            }
            return result;
        }

        private static List<List<AIScriptTokenBase>> SplitGroups(List<AIScriptTokenBase> filters)
        {
            var groups = new List<List<AIScriptTokenBase>>();
            List<AIScriptTokenBase> current = null;
            if (filters != null)
            {
                foreach (var token in filters)
                {
                    var arg = token as AIScriptArgumentToken;
                    // A new group starts at each INIT_FILTERS kind, and also when there is no
                    // group yet. Example: tokens [K1, A, K2, B], with K1 and K2 in INIT_FILTERS,
                    // give the groups [K1, A] and [K2, B]. Tokens before the first kind form a
                    // group of their own.
                    if (current == null || (arg != null && Array.IndexOf(AIScriptArgumentExpressions.INIT_FILTERS, arg.ArgumentType) >= 0))
                    {
                        current = new List<AIScriptTokenBase>();
                        groups.Add(current);
                    }
                    current.Add(token);
                }
            }
            if (groups.Count == 0)
            {
                groups.Add(new List<AIScriptTokenBase>());
            }
            return groups;
        }

        private bool MatchGroup(AIVirtualCard card, List<AIScriptTokenBase> group, AIVirtualCard owner, AIVirtualCard clashTarget)
        {
            // Every token of a group must hold. The card fails at the first token whose result
            // equals its IsNot flag: a plain token that does not match, or a NOT token that does.
            for (int i = 0; i < group.Count; i++)
            {
                var token = group[i];
                bool match;
                bool isNot = false;
                if (token is AIScriptIDToken)
                {
                    var id = (AIScriptIDToken)token;
                    // An ID token compares the card's base card id.
                    match = card.BaseId == id.ID;
                    isNot = id.IsNot;
                }
                else if (token is AIScriptArgumentToken)
                {
                    var arg = (AIScriptArgumentToken)token;
                    isNot = arg.IsNot;
                    float bound = 0f;
                    // A bound kind takes the next token as its number when it is NUMERIC, and that
                    // token is skipped. Without a number the bound stays 0. Example: [ATK_SUP, 3]
                    // matches a card with attack 4 but not one with attack 2.
                    if (IsBoundFilter(arg.ArgumentType) && i + 1 < group.Count && group[i + 1].Type == AIScriptTokenType.NUMERIC)
                    {
                        bound = group[++i].Value;
                    }
                    match = MatchArgument(card, arg.ArgumentType, bound, owner, clashTarget);
                }
                else
                {
                    // Tokens of other types are ignored and never reject the card.
                    continue;
                }
                if (match == isNot)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsBoundFilter(AIScriptTokenArgType type)
        {
            // The kinds that read a number placed after them in a filter.
            switch (type)
            {
                case AIScriptTokenArgType.LIFE_INF:
                case AIScriptTokenArgType.ATK_INF:
                case AIScriptTokenArgType.COST_INF:
                case AIScriptTokenArgType.LIFE_SUP:
                case AIScriptTokenArgType.ATK_SUP:
                case AIScriptTokenArgType.COST_SUP:
                case AIScriptTokenArgType.COUNTDOWN_EQL:
                    return true;
            }
            return false;
        }

        // MIN_ATTACK and MAX_ATTACK keep only the weakest or strongest matches of their group.
        private static List<AIVirtualCard> ApplySelectors(List<AIVirtualCard> matched, List<AIScriptTokenBase> group)
        {
            // Selectors run in token order on what the group matched, and ties are all kept.
            // Example: matches with attack 1, 1 and 3 under MIN_ATTACK leave both cards of attack
            // 1.
            foreach (var token in group)
            {
                var arg = token as AIScriptArgumentToken;
                // Min and Max throw on an empty list, so an empty match list is left as it is.
                if (arg == null || matched.Count == 0) continue;
                if (arg.ArgumentType == AIScriptTokenArgType.MIN_ATTACK)
                {
                    int min = matched.Min(c => c.Attack);
                    matched = matched.Where(c => c.Attack == min).ToList();
                }
                else if (arg.ArgumentType == AIScriptTokenArgType.MAX_ATTACK)
                {
                    int max = matched.Max(c => c.Attack);
                    matched = matched.Where(c => c.Attack == max).ToList();
                }
            }
            return matched;
        }

        /// <summary>
        /// A clan kind's position here is compared with the card's numeric Clan value. NEUTRAL
        /// stands for clan value 0, ELF for 1, and so on.
        /// </summary>
        private static readonly AIScriptTokenArgType[] CLASS_ORDER = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.NEUTRAL, AIScriptTokenArgType.ELF, AIScriptTokenArgType.ROYAL, AIScriptTokenArgType.WITCH,
            AIScriptTokenArgType.DRAGON, AIScriptTokenArgType.NECROMANCER, AIScriptTokenArgType.VAMPIRE, AIScriptTokenArgType.BISHOP,
        };

        private static bool IsClan(AIVirtualCard card, AIScriptTokenArgType clan)
        {
            int index = Array.IndexOf(CLASS_ORDER, clan);
            if (index < 0)
            {
                // A kind not in the array matches only as NEMESIS_FOLLOWER, for the clan value one
                // past the last entry.
                return clan == AIScriptTokenArgType.NEMESIS_FOLLOWER && ClanOf(card) == CLASS_ORDER.Length;
            }
            return ClanOf(card) == index;
        }

        private static int ClanOf(AIVirtualCard card)
        {
            var prm = card.BaseCard.BaseParameter;
            // A card with no base parameter counts as clan 0, the first entry.
            return prm != null ? (int)prm.Clan : 0;
        }

        private static bool IsTribe(AIVirtualCard card, AIScriptTokenArgType tribe)
        {
            var prm = card.BaseCard.BaseParameter;
            // Example: a tribe name "Levin" becomes "LEVIN", which contains the LEVIN kind's name.
            // Because this is a substring test, a name listing several tribes matches each of
            // them. The card's Tribe value is tried as well.
            string names = prm != null && prm.TribeName != null ? prm.TribeName.ToUpperInvariant().Replace(" ", "_") : string.Empty;
            return names.Contains(tribe.ToString()) || card.BaseCard.Tribe.ToString() == tribe.ToString();
        }

        private bool MatchArgument(AIVirtualCard card, AIScriptTokenArgType type, float bound, AIVirtualCard owner, AIVirtualCard clashTarget)
        {
            // With no owner, every card counts as on the owner's side. Ally kinds then match every
            // card, and enemy kinds match none.
            return MatchArgument(card, type, bound, owner, clashTarget, owner == null || card.IsAlly == owner.IsAlly);
        }

        private bool MatchArgument(AIVirtualCard card, AIScriptTokenArgType type, float bound, AIVirtualCard owner, AIVirtualCard clashTarget, bool sameSide)
        {
            bool follower = card.IsUnit && card.IsOnField;
            switch (type)
            {
                case AIScriptTokenArgType.ALL: return true;
                case AIScriptTokenArgType.SELF:
                case AIScriptTokenArgType.TAG_OWNER: return card == owner;
                case AIScriptTokenArgType.CLASH_TARGET: return card == clashTarget;
                case AIScriptTokenArgType.ALLY:
                // ALLY matches any card on the owner's side, while ALLY_CLASS matches only that
                // side's leader. OPPONENT and ENEMY_CLASS mirror them for the other side.
                case AIScriptTokenArgType.ALLY_CLASS: return card.IsLeader && sameSide || (type == AIScriptTokenArgType.ALLY && sameSide);
                case AIScriptTokenArgType.OPPONENT:
                case AIScriptTokenArgType.ENEMY_CLASS: return card.IsLeader && !sameSide || (type == AIScriptTokenArgType.OPPONENT && !sameSide);
                case AIScriptTokenArgType.BOTH: return true;
                // These follower kinds test IsUnit and side only, without IsOnField, so a unit in
                // the hand passes as well.
                case AIScriptTokenArgType.ALLY_FOLLOWER: return card.IsUnit && sameSide;
                case AIScriptTokenArgType.ENEMY_FOLLOWER: return card.IsUnit && !sameSide;
                case AIScriptTokenArgType.BOTH_FOLLOWER:
                case AIScriptTokenArgType.FOLLOWER:
                case AIScriptTokenArgType.UNIT:
                case AIScriptTokenArgType.SUMMON_FOLLOWER: return card.IsUnit;
                case AIScriptTokenArgType.OTHER_FOLLOWER: return card.IsUnit && sameSide && card != owner;
                case AIScriptTokenArgType.ALLY_AMULET: return card.IsAmulet && sameSide;
                case AIScriptTokenArgType.AMULET:
                case AIScriptTokenArgType.FIELD: return card.IsAmulet;
                case AIScriptTokenArgType.CHANT_FIELD: return card.IsAmulet && card.BaseCard.IsChantField;
                case AIScriptTokenArgType.FOLLOWER_AND_AMULET: return card.IsUnit || card.IsAmulet;
                case AIScriptTokenArgType.SPELL:
                case AIScriptTokenArgType.ALL_SPELLBOOST: return card.IsSpell;
                case AIScriptTokenArgType.CLASS: return card.IsLeader;
                case AIScriptTokenArgType.DAMAGED_FOLLOWER: return card.IsUnit && card.Life < card.MaxLife;
                case AIScriptTokenArgType.EVOLVED_FOLLOWER: return card.IsUnit && card.IsEvolution;
                // Buffed means attack or max life above the base parameter's printed values.
                case AIScriptTokenArgType.BUFFED_FOLLOWER: return card.IsUnit && (card.Attack > card.BaseCard.BaseParameter.Atk || card.MaxLife > card.BaseCard.BaseParameter.Life);
                case AIScriptTokenArgType.NEUTRAL_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.NEUTRAL);
                case AIScriptTokenArgType.ELF_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.ELF);
                case AIScriptTokenArgType.ROYAL_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.ROYAL);
                case AIScriptTokenArgType.WITCH_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.WITCH);
                case AIScriptTokenArgType.DRAGON_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.DRAGON);
                case AIScriptTokenArgType.NECROMANCER_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.NECROMANCER);
                case AIScriptTokenArgType.VAMPIRE_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.VAMPIRE);
                case AIScriptTokenArgType.BISHOP_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.BISHOP);
                case AIScriptTokenArgType.NEMESIS_FOLLOWER: return card.IsUnit && IsClan(card, AIScriptTokenArgType.NEMESIS_FOLLOWER);
                case AIScriptTokenArgType.NEUTRAL:
                case AIScriptTokenArgType.ELF:
                case AIScriptTokenArgType.ROYAL:
                case AIScriptTokenArgType.WITCH:
                case AIScriptTokenArgType.DRAGON:
                case AIScriptTokenArgType.NECROMANCER:
                case AIScriptTokenArgType.VAMPIRE:
                case AIScriptTokenArgType.BISHOP: return IsClan(card, type);
                case AIScriptTokenArgType.LEGION:
                case AIScriptTokenArgType.LORD:
                case AIScriptTokenArgType.WHITE_RITUAL:
                case AIScriptTokenArgType.ARTIFACT:
                case AIScriptTokenArgType.MANARIA:
                case AIScriptTokenArgType.MACHINE:
                case AIScriptTokenArgType.FOOD:
                case AIScriptTokenArgType.LEVIN:
                case AIScriptTokenArgType.NATURE: return IsTribe(card, type);
                case AIScriptTokenArgType.KILLER:
                // MEDUSA is matched by the KILLER keyword.
                case AIScriptTokenArgType.MEDUSA: return card.HasKeyword(AIScriptTokenArgType.KILLER);
                case AIScriptTokenArgType.SNEAK:
                case AIScriptTokenArgType.QUICK:
                case AIScriptTokenArgType.RUSH:
                case AIScriptTokenArgType.DRAIN:
                case AIScriptTokenArgType.GUARD:
                case AIScriptTokenArgType.DAMAGE_CLIP:
                case AIScriptTokenArgType.DAMAGE_CUT:
                case AIScriptTokenArgType.NOT_BE_ATTACKED:
                // These go through HasKeyword. It derives DAMAGE_CUT, DAMAGE_CLIP and
                // NOT_BE_ATTACKED from the cut amount, the clip list and CantBeAttacked tags.
                case AIScriptTokenArgType.NO_SKILL: return card.HasKeyword(type);
                case AIScriptTokenArgType.EVOLVED: return card.IsEvolution;
                case AIScriptTokenArgType.FIRST_TURN: return card.IsFirstTurn;
                case AIScriptTokenArgType.ATTACKABLE: return card.Attackable;
                case AIScriptTokenArgType.LIFE_INF: return card.Life <= bound;
                case AIScriptTokenArgType.ATK_INF: return card.Attack <= bound;
                case AIScriptTokenArgType.COST_INF: return card.Cost <= bound;
                case AIScriptTokenArgType.LIFE_SUP: return card.Life >= bound;
                case AIScriptTokenArgType.ATK_SUP: return card.Attack >= bound;
                case AIScriptTokenArgType.COST_SUP: return card.Cost >= bound;
                // Compares an amulet's cost with the bound for equality.
                case AIScriptTokenArgType.COUNTDOWN_EQL: return card.IsAmulet && card.Cost == (int)bound;
                case AIScriptTokenArgType.CHILDREN_TOKEN: return owner != null && card.IsAlly == owner.IsAlly && card.BaseCard.BaseParameter.CardSetId == "0";
            }
            // Kinds not listed here pass, including MIN_ATTACK and MAX_ATTACK; ApplySelectors
            // handles those two.
            return true;
        }

        // ---- effects ----

        public void ApplyAllDamageToVirtualField(List<AIVirtualCard> targets, int damage)
        {
            // Iterates a copy, because a death runs last words on this field, which can change the
            // list passed in.
            foreach (var card in targets.ToList())
            {
                // Damage counts as a skill, so independent cards take none, and damage cut and
                // clips apply.
                card.AddDamage(damage, true);
            }
            // Survived skills run only after all the damage is dealt, and only for targets still
            // alive.
            ApplySurvivedSkills(targets);
        }

        public void ApplyAllDestroyToVirtualField(List<AIVirtualCard> targets)
        {
            foreach (var card in targets.ToList())
            {
                // Independent cards are skipped here. Destroy itself keeps indestructible cards,
                // while Banish takes no account of indestructibility.
                if (!card.IsIndependent) card.Destroy();
            }
        }

        public void ApplyAllBanishToVirtualField(List<AIVirtualCard> targets)
        {
            foreach (var card in targets.ToList())
            {
                if (!card.IsIndependent) card.Banish();
            }
        }

        public void ApplyAllHealToVirtualField(List<AIVirtualCard> targets, int heal)
        {
            var healed = new List<AIVirtualCard>();
            foreach (var card in targets)
            {
                // Only living, damaged cards are healed and handed to the heal tags.
                if (!card.IsDead && card.Life < card.MaxLife)
                {
                    card.Heal(heal);
                    healed.Add(card);
                }
            }
            // Heal tags run once for the whole batch after every heal, and not at all when nothing
            // was healed.
            RunHealTags(healed);
        }

        public void ApplySingleHealToVirtualField(AIVirtualCard target, int heal)
        {
            ApplyAllHealToVirtualField(new List<AIVirtualCard> { target }, heal);
        }

        public void ApplyAllBuffToVirtualField(List<AIVirtualCard> targets, int attack, int life, bool isTemp = false)
        {
            foreach (var card in targets)
            {
                // Attack changes before life. A negative life change can kill the card through
                // ModifyLife.
                card.ModifyAttack(attack, isTemp);
                card.ModifyLife(life, isTemp);
            }
        }

        /// <summary>
        /// Returns a card in play to its owner's hand.
        /// </summary>
        public void BounceCard(AIVirtualCard card)
        {
            if (card == null || card.IsIndependent)
            {
                // Independent cards stay; Bounce itself refuses the leader and dead cards.
                return;
            }
            card.Bounce();
        }

        private void ApplySurvivedSkills(List<AIVirtualCard> damaged)
        {
            foreach (var card in damaged)
            {
                if (!card.IsDead) card.SurvivedParams.ApplyAllSurvivedSkills(card, BestPlayPtn);
            }
        }

        private void RunHealTags(List<AIVirtualCard> healed)
        {
            if (healed.Count == 0)
            {
                return;
            }
            // Iterates a copy of the holder list, so changes to it while the tags run do not
            // disturb the loop. Dead holders do nothing.
            foreach (var holder in CardListSet.WhenHealTagHolders.ToList())
            {
                if (holder.IsDead) continue;
                holder.TagCollections.HealBuffTags.Execute(holder, healed);
                holder.TagCollections.HealDamageTags.Execute(holder, healed);
            }
        }

        /// <summary>
        /// Puts tokens in play on the given side, as far as there is room; tokenConds are tags the
        /// tokens get. The summon tags of the side's cards then apply to them.
        /// </summary>
        public List<AIVirtualCard> summonTokenOnVirtualField(List<int> tokenIds, AIVirtualCard tagOwner, bool isAlly, List<AIPlayTag> tokenConds = null, bool isReanimate = false)
        {
            var summoned = new List<AIVirtualCard>();
            if (tokenIds == null || AI == null)
            {
                // Without token ids or an AI, which supplies the token manager and the tags,
                // nothing is summoned.
                return summoned;
            }
            var inplay = isAlly ? AllyInplayCards : EnemyInplayCards;
            foreach (int id in tokenIds)
            {
                // Only living cards take a slot, and the first token with no room ends the loop.
                // Example: with four living cards and ids [a, b, c], only a is summoned.
                if (inplay.Count(c => !c.IsDead) >= MAX_INPLAY)
                {
                    break;
                }
                // The token manager keeps one battle card per id and side, so several summoned
                // copies of one token share a BaseCard.
                BattleCardBase token = AI.tokenManager.GetTokenFromId(id, isAlly);
                if (token == null)
                {
                    // An id the battle cannot make is skipped, and the next id is tried.
                    continue;
                }
                var card = new AIVirtualCard(token, this, isAlly, AI.GetCardTags(token));
                card.IsOnField = true;
                // Only a reanimated card with rush starts ready; every other summoned card starts
                // summon-sick.
                card.IsSummonDrunkenness = !isReanimate || !card.HasKeyword(AIScriptTokenArgType.RUSH);
                if (tokenConds != null)
                {
                    foreach (var tag in tokenConds) card.AddTag(tag);
                }
                inplay.Add(card);
                if (isAlly) CardListSet.AddAllyInplayCard(card); else CardListSet.AddEnemyInplayCard(card);
                summoned.Add(card);
            }
            if (summoned.Count > 0)
            {
                // Once the whole batch is placed, each living leader and in-play card of the
                // summoning side reacts to it. The list is copied so the loop is not disturbed if
                // these tags change it.
                foreach (var card in (isAlly ? CardListSet.AllyClassAndInplayCards : CardListSet.EnemyClassAndInplayCards).ToList())
                {
                    if (card.IsDead) continue;
                    card.SummonBuffTags.ApplySummonBuff(card, ParamQuery, this, summoned);
                    card.SummonEvoTags.ExecuteSummonEvo(card, ParamQuery, summoned);
                    card.SummonRushTags.ApplySummonRush(card, BestPlayPtn, summoned);
                    card.TagCollections.SummonTags.Execute(card, summoned);
                    ApplySummonBarriers(card, summoned);
                }
            }
            return summoned;
        }

        // The SummonBarrier tags of holder: a damage cut or clip for the summoned cards they
        // match, the holder itself or its leader.
        private void ApplySummonBarriers(AIVirtualCard holder, List<AIVirtualCard> summoned)
        {
            foreach (var tag in holder.TagCollections.GetTags(AIPlayTagType.SummonBarrier))
            {
                var barrier = tag.ArgumentExpressions as AISummonBarrier;
                if (barrier == null || barrier.CutOrClippingValue == null || !tag.CheckCondition(holder, BestPlayPtn, ParamQuery, this))
                {
                    continue;
                }
                // Dead summoned cards are left out, and the barrier's filters are judged from the
                // holder's side.
                var matched = MultipleFiltering(summoned, barrier.Filters, holder, BestPlayPtn, null, true);
                if (matched == null || matched.Count == 0)
                {
                    continue;
                }
                // SUMMON_FOLLOWER protects the matched summoned cards, ALLY_CLASS protects the
                // holder's leader, and any other target protects the holder itself.
                var targets = barrier.BarrierTarget == AIScriptTokenArgType.SUMMON_FOLLOWER ? matched
                    : new List<AIVirtualCard> { barrier.BarrierTarget == AIScriptTokenArgType.ALLY_CLASS ? (holder.IsAlly ? AllyClass : EnemyClass) : holder };
                int value = (int)barrier.CutOrClippingValue.EvalArg(holder, BestPlayPtn, ParamQuery, this);
                // Without a ClippingRange the range is 1000, so the clip applies to any damage up
                // to that. Example: a clip with value 1 and range 3 turns 2 damage into 1 but
                // leaves 5 damage at 5.
                int range = barrier.ClippingRange != null ? (int)barrier.ClippingRange.EvalArg(holder, BestPlayPtn, ParamQuery, this) : 1000;
                foreach (var target in targets)
                {
                    // A cut adds to any cut the target already has. Any barrier type other than
                    // DAMAGE_CUT adds a clip to the target's list.
                    if (barrier.BarrierType == AIScriptTokenArgType.DAMAGE_CUT) target.DamageCutAmount += value;
                    else target.AddDamageClippingInfo(value, range);
                }
            }
        }

        /// <summary>
        /// The base id of the costliest card of the owner's cemetery that costs at most cost, the
        /// one a reanimate brings back; -1 when there is none.
        /// </summary>
        public int EvalReanimateTokenID(AIVirtualCard tagOwner, int cost, List<int> playPtn)
        {
            // A null owner reads the ally's cemetery. When costs tie, the card with the lowest
            // index wins.
            var card = VirtualCemetery.GetReanimateCard(cost, tagOwner == null || tagOwner.IsAlly);
            return card != null ? card.BaseId : -1;
        }

        /// <summary>
        /// The worth of healing target by heal before a battle: the life it gets back, counted
        /// double when that lets it survive the strongest enemy unit's attack.
        /// </summary>
        public float EvalTargetingHealToCertainFollowerWithBattle(AIVirtualCard target, int heal)
        {
            if (target == null || target.IsDead)
            {
                return 0f;
            }
            // Life gained is capped by the life missing. It counts for the ally side and against
            // the enemy side.
            int gained = Math.Min(heal, target.MaxLife - target.Life);
            float value = target.IsAlly ? gained : -gained;
            var attackers = target.IsAlly ? EnemyInplayCards : AllyInplayCards;
            // The strongest living unit of the other side, or 0 when that side has none.
            int strongest = attackers.Where(c => c.IsUnit && !c.IsDead).Select(c => c.Attack).DefaultIfEmpty(0).Max();
            // Example: life 2 of 5, heal 2, strongest attacker 3. Gained is 2, and 2 <= 3 < 4, so
            // the value doubles to 4. With heal 1, life reaches only 3, not above 3, so the value
            // stays 1.
            if (gained > 0 && target.Life <= strongest && target.Life + gained > strongest)
            {
                value *= 2f;
            }
            return value;
        }

        /// <summary>
        /// The first action of the sequence whose actor is still a card of this field's AI side, the
        /// one to run now; the turn end when the sequence has no usable action.
        /// </summary>
        public AIVirtualActionInfo GetFirstActionInfo(List<AIVirtualActionInfo> actionInfoSequence, List<int> playPtn)
        {
            if (actionInfoSequence == null)
            {
                // A missing sequence ends the turn.
                return new AIVirtualTurnEndInfo();
            }
            foreach (var info in actionInfoSequence)
            {
                // Actions with no actor and actions of enemy cards are passed over, so a turn end
                // in the middle of the sequence does not stop the search.
                if (info.Actor != null && info.Actor.IsAlly)
                {
                    return info;
                }
            }
            return new AIVirtualTurnEndInfo();
        }
    }
}
