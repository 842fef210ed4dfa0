using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The questions the AI asks about battle cards and their AI tags: targets, priorities,
    /// tokens, attack possibilities and the filters of its scripts.
    /// </summary>
    public class AIParamQuery
    {
        private readonly Dictionary<BattleCardBase, float> _baseStatsRates = new Dictionary<BattleCardBase, float>();

        public AIParamQuery(EnemyAI ai)
        {
            enemyAI = ai;
        }

        public EnemyAI enemyAI;

        private List<AIPlayTag> Tags(BattleCardBase card, AIPlayTagType type)
        {
            var tags = enemyAI != null ? enemyAI.GetCardTags(card) : null;
            return tags == null ? new List<AIPlayTag>() : tags.FindAll(t => t.Type == type);
        }

        private AIVirtualField FieldOf(BattleCardBase card, List<int> playPtn)
        {
            return AIVirtualField.CreateFieldForBattleCard(card, this, playPtn);
        }

        /// <summary>
        /// Keeps in cards those that match the filters, seen from tagOwner.
        /// </summary>
        public void MultipleFiltering(ref List<BattleCardBase> cards, List<AIScriptTokenBase> filters, BattleCardBase tagOwner, List<int> playPtn)
        {
            var field = FieldOf(tagOwner, playPtn);
            var owner = field.SearchVirtualCard(tagOwner);
            var candidates = new List<AIVirtualCard>();
            foreach (var card in cards)
            {
                var vcard = field.SearchVirtualCard(card);
                if (vcard != null) candidates.Add(vcard);
            }
            var matched = field.MultipleFiltering(candidates, filters, owner, playPtn) ?? new List<AIVirtualCard>();
            cards = cards.Where(c => matched.Any(m => m.BaseCard == c)).ToList();
        }

        public float EvalTargetingHealToCertainFollowerWithBattle(BattleCardBase card, int heal)
        {
            var field = FieldOf(card, null);
            return field.EvalTargetingHealToCertainFollowerWithBattle(field.SearchVirtualCard(card), heal);
        }

        /// <summary>
        /// The base ids of the tokens that playing card puts into its owner's hand.
        /// </summary>
        public List<int> GetAddedCardIdsWhenPlayout(BattleCardBase card)
        {
            var ids = new List<int>();
            var tags = Tags(card, AIPlayTagType.PlayToken);
            if (tags.Count == 0)
            {
                return ids;
            }
            var field = FieldOf(card, null);
            var owner = field.SearchVirtualCard(card);
            foreach (var tag in tags)
            {
                var tokens = tag.ArgumentExpressions as AICommonTokenArgument;
                if (owner != null && tokens != null && tag.CheckCondition(owner, field.BestPlayPtn, this, field))
                {
                    ids.AddRange(tokens.GetTokenIds(owner, field.BestPlayPtn));
                }
            }
            return ids;
        }

        /// <summary>
        /// The tags that the AttachTag tags of the card with baseId give to other cards.
        /// </summary>
        public List<AIPlayTag> GetAttachTags(int baseId, bool isAlly)
        {
            var result = new List<AIPlayTag>();
            var data = enemyAI != null ? enemyAI.SearchCardData(baseId) : null;
            if (data == null)
            {
                return result;
            }
            foreach (var tag in data.Tags)
            {
                var attach = tag.ArgumentExpressions as AIAttachTag;
                if (tag.Type == AIPlayTagType.AttachTag && attach != null && attach.Tag != null && attach.Tag.Type != AIPlayTagType.None)
                {
                    result.Add(attach.Tag);
                }
            }
            return result;
        }

        /// <summary>
        /// The tags tokens summoned by tagOwner get: those of its AttachTag tags that hold now.
        /// timing is the moment of the summon.
        /// </summary>
        public List<AIPlayTag> GetTokenConds(AIVirtualField field, AIVirtualCard tagOwner, AIScriptTokenArgType timing)
        {
            var result = new List<AIPlayTag>();
            foreach (var tag in tagOwner.TagCollections.GetTags(AIPlayTagType.AttachTag))
            {
                var attach = tag.ArgumentExpressions as AIAttachTag;
                if (attach != null && attach.Tag != null && attach.Tag.Type != AIPlayTagType.None && tag.CheckCondition(tagOwner, field.BestPlayPtn, this, field))
                {
                    result.Add(attach.Tag);
                }
            }
            return result;
        }

        /// <summary>
        /// The damage card takes itself when it attacks (its AttackDamage tags that hit itself).
        /// </summary>
        public int GetAttackSelfDamage(BattleCardBase card)
        {
            int damage = 0;
            foreach (var tag in Tags(card, AIPlayTagType.AttackDamage))
            {
                var attackDamage = tag.ArgumentExpressions as AIAttackDamage;
                if (attackDamage != null && attackDamage.Filters != null && attackDamage.IsTargetContainsSelf())
                {
                    damage += attackDamage.GetDamage(card, this);
                }
            }
            return damage;
        }

        public IEnumerable<BattleCardBase> GetSelectableCards(SkillBase skill, BattlePlayerPair pair)
        {
            if (skill == null || skill.IsBurialRite)
            {
                return new List<BattleCardBase>();
            }
            return skill.GetSelectableCards(pair, new SkillConditionCheckerOption()) ?? new List<BattleCardBase>();
        }

        /// <summary>
        /// The hand cards a burial rite of skill can put into play: the other cards of the hand.
        /// </summary>
        public IEnumerable<BattleCardBase> GetBurialSelectableCards(SkillBase skill, BattleCardBase card)
        {
            if (skill == null || !skill.IsBurialRite)
            {
                return new List<BattleCardBase>();
            }
            return card.SelfBattlePlayer.HandCardList.Where(c => c != card && c.IsUnit).ToList();
        }

        /// <summary>
        /// The cards the evolution skills of card can select.
        /// </summary>
        public List<BattleCardBase> GetEvoSelectCandidates(BattleCardBase card, BattlePlayerPair pair)
        {
            var result = new List<BattleCardBase>();
            if (card.EvolutionSkills == null)
            {
                return result;
            }
            foreach (SkillBase skill in card.EvolutionSkills)
            {
                if (!skill.IsUserSelectType) continue;
                foreach (var target in GetSelectableCards(skill, pair))
                {
                    if (!result.Contains(target)) result.Add(target);
                }
            }
            return result;
        }

        /// <summary>
        /// One target a select skill: the opposing follower worth the most, else the opposing
        /// leader, else the first selectable card.
        /// </summary>
        public List<BattleCardBase> GetSkillTargetsForEstimator(BattleCardBase card, List<SkillBase> skills, BattlePlayerPair pair)
        {
            var targets = new List<BattleCardBase>();
            var field = FieldOf(card, null);
            foreach (var skill in skills)
            {
                var selectable = GetSelectableCards(skill, pair).Where(c => !targets.Contains(c)).ToList();
                if (selectable.Count == 0) continue;
                var best = selectable.Where(c => c.IsUnit && c.SelfBattlePlayer == pair.Opponent)
                    .OrderByDescending(c => { var v = field.SearchVirtualCard(c); return v != null ? v.Value : 0f; })
                    .FirstOrDefault();
                targets.Add(best ?? (selectable.Contains(pair.Opponent.Class) ? pair.Opponent.Class : selectable[0]));
            }
            return targets;
        }

        public bool IsAbleEvoCard(BattleCardBase card)
        {
            if (card == null || !card.IsUnit || card.IsEvolution || !card.IsInplay)
            {
                return false;
            }
            var player = card.SelfBattlePlayer;
            return player.IsEvolve && !player.NowTurnEvol && player.EpTotal > 0 && card.AreCanEvolveConditionsFulfilled;
        }

        /// <summary>
        /// True when attacker can attack target now: it has an attack left, the leader only when it
        /// may attack leaders, and a guard must be attacked first.
        /// </summary>
        public bool IsAttackPossible(BattleCardBase attacker, BattleCardBase target, IEnumerable<BattleCardBase> opponentInplay)
        {
            if (attacker == null || target == null || !attacker.IsUnit || attacker.AttackableCount <= 0 || attacker.Atk <= 0 || target.IsDead)
            {
                return false;
            }
            if (target.IsClass && (attacker.IsCantAttackClass || attacker.IsSummonDrunkenness))
            {
                return false;
            }
            if (attacker.IsSummonDrunkenness && !attacker.SkillApplyInformation.IsRush && !attacker.SkillApplyInformation.IsQuick)
            {
                return false;
            }
            if (attacker.SkillApplyInformation.IsIgnoreGuard || target.SkillApplyInformation.IsGuard)
            {
                return true;
            }
            return opponentInplay == null || !opponentInplay.Any(c => c.IsUnit && !c.IsDead && c.SkillApplyInformation.IsGuard);
        }

        /// <summary>
        /// The play order weight of a card: the sum of its Priority tags.
        /// </summary>
        public float GetPriorityBonus(BattleCardBase card, List<int> playPtn)
        {
            float bonus = 0f;
            foreach (var tag in Tags(card, AIPlayTagType.Priority))
            {
                bonus += tag.EvalArg(card, playPtn, this, null, 0);
            }
            return bonus;
        }

        public float GetPriority(AIVirtualCard card, List<int> playPtn)
        {
            float priority = 0f;
            var field = card.SelfField;
            foreach (var tag in card.TagCollections.GetTags(AIPlayTagType.Priority))
            {
                if (tag.CheckCondition(card, playPtn, this, field))
                {
                    priority += tag.EvalArg(card, playPtn, this, field);
                }
            }
            return priority;
        }

        /// <summary>
        /// The bonus of a whole play pattern: the PlayptnBonus tags of its cards and the style's
        /// PlayptnBonus policies.
        /// </summary>
        public float GetPlayptnBonus(List<int> playPtn)
        {
            var field = enemyAI != null ? enemyAI.CurrentVirtualField : null;
            if (field == null || playPtn == null)
            {
                return 0f;
            }
            float bonus = 0f;
            foreach (int index in playPtn)
            {
                if (index < 0 || index >= field.AllyHandCards.Count) continue;
                var card = field.AllyHandCards[index];
                foreach (var tag in card.TagCollections.GetTags(AIPlayTagType.PlayptnBonus))
                {
                    if (tag.CheckCondition(card, playPtn, this, field)) bonus += tag.EvalArg(card, playPtn, this, field);
                }
            }
            if (field.StyleQuery != null)
            {
                bonus += field.StyleQuery.GetPolicyValue(AIPolicyType.PlayptnBonus, field.AllyClass, playPtn);
            }
            return bonus;
        }

        /// <summary>
        /// The choices a choose-one card takes: the selectable cards whose base ids its CondChoice
        /// tags name, in tag order.
        /// </summary>
        public List<BattleCardBase> Tag_CondChoice(BattleCardBase card, List<int> playPtn, IEnumerable<BattleCardBase> selectTargets)
        {
            var choices = new List<BattleCardBase>();
            var targets = selectTargets.ToList();
            foreach (var tag in Tags(card, AIPlayTagType.CondChoice))
            {
                var expr = tag.ArgumentExpressions.GetExpression(0);
                var idToken = expr != null && expr.tokenList.Count > 0 ? expr.tokenList[0] as AIScriptIDToken : null;
                int id = idToken != null ? idToken.ID : (int)tag.EvalArg(card, playPtn, this, null, 0);
                var choice = targets.FirstOrDefault(c => c.BaseParameter.BaseCardId == id && !choices.Contains(c));
                if (choice != null) choices.Add(choice);
            }
            return choices;
        }

        /// <summary>
        /// Records the stats rate the PlayptnBaseStatsRate tags of the cards in play give to the
        /// cards a play adds; virtual cards made of those cards get their stats scaled by it.
        /// </summary>
        public void Tag_PlayptnBaseStatsRate(List<BattleCardBase> inplayCards, List<BattleCardBase> addedCards)
        {
            float rate = 1f;
            foreach (var card in inplayCards)
            {
                foreach (var tag in Tags(card, AIPlayTagType.PlayptnBaseStatsRate))
                {
                    rate *= tag.EvalArg(card, null, this, null, 0);
                }
            }
            foreach (var card in addedCards)
            {
                _baseStatsRates[card] = rate;
            }
        }

        /// <summary>
        /// The same for the hand cards of playPtn.
        /// </summary>
        public void Tag_PlayptnBaseStatsRate(List<BattleCardBase> inplayCards, List<BattleCardBase> handCards, List<int> playPtn)
        {
            var added = new List<BattleCardBase>();
            if (playPtn != null)
            {
                foreach (int index in playPtn)
                {
                    if (0 <= index && index < handCards.Count) added.Add(handCards[index]);
                }
            }
            Tag_PlayptnBaseStatsRate(inplayCards, added);
        }

        internal float GetBaseStatsRate(BattleCardBase card)
        {
            float rate;
            return _baseStatsRates.TryGetValue(card, out rate) ? rate : 1f;
        }

        /// <summary>
        /// A virtual card of a token for field, not yet in play, for its worth to be evaluated.
        /// </summary>
        public AIVirtualCard processToken(BattleCardBase token, AIVirtualField field, AIVirtualCard tagOwner)
        {
            bool isAlly = tagOwner == null || tagOwner.IsAlly;
            var card = new AIVirtualCard(token, field, isAlly, enemyAI != null ? enemyAI.GetCardTags(token) : null);
            card.IsOnField = true;
            return card;
        }

        /// <summary>
        /// The worth of attacking at once with a card of the given stats: the best enemy followers
        /// it can destroy, one an attack, surviving where it can; half its attack on the leader
        /// when it destroys none.
        /// </summary>
        public float EvalInstantAttack(int attack, int life, int attackableCount, List<int> playPtn, AIVirtualCard card, bool canAttackClass)
        {
            var field = card.SelfField;
            var enemies = (card.IsAlly ? field.EnemyInplayCards : field.AllyInplayCards).Where(c => c.IsUnit && !c.IsDead && c.Life <= attack).ToList();
            float value = 0f;
            int remainingLife = life;
            for (int i = 0; i < attackableCount && enemies.Count > 0 && remainingLife > 0; i++)
            {
                var target = enemies.OrderByDescending(c => c.Attack < remainingLife ? c.Value : c.Value - card.Value).First();
                value += target.Value;
                remainingLife -= target.Attack;
                enemies.Remove(target);
            }
            if (value == 0f && canAttackClass)
            {
                value = attack * attackableCount * 0.5f;
            }
            return value;
        }
    }
}
