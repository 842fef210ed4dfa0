using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// A card of a virtual field: a copy of a battle card's state (stats, keywords, attack counts)
    /// with its AI play tags, that simulations change without touching the battle card.
    /// </summary>
    public class AIVirtualCard
    {
        /// <summary>
        /// The value of one point of cost, for amulets, spells and cards left in the cemetery.
        /// </summary>
        public const float VALUE_PER_COST = 1.0f;

        /// <summary>
        /// The value of one point of the leader's life.
        /// </summary>
        public const float LEADER_LIFE_VALUE = 1.5f;

        /// <summary>
        /// A damage clip: damage up to Range is reduced to Damage.
        /// </summary>
        public class AIDamageClippingInfo
        {
            public AIDamageClippingInfo(int damage, int range)
            {
                Damage = damage;
                Range = range;
            }

            public int Damage { get; private set; }
            public int Range { get; private set; }
        }

        private List<AIDamageClippingInfo> _damageClippingInfoList = new List<AIDamageClippingInfo>();
        private HashSet<AIScriptTokenArgType> _keywords = new HashSet<AIScriptTokenArgType>();

        /// <summary>
        /// Copies the battle card's current state; tags are the card's AI play tags, null for none.
        /// </summary>
        public AIVirtualCard(BattleCardBase baseCard, AIVirtualField selfField, bool isAlly, List<AIPlayTag> tags)
        {
            BaseCard = baseCard;
            SelfField = selfField;
            IsAlly = isAlly;
            IsLeader = baseCard.IsClass;
            IsUnit = baseCard.IsUnit;
            IsSpell = baseCard.IsSpell;
            IsAmulet = !IsLeader && !IsUnit && !IsSpell;
            IsOnField = baseCard.IsClass || baseCard.IsInplay;
            IsEvolution = baseCard.IsEvolution;
            IsDead = baseCard.IsDead;
            Attack = baseCard.Atk;
            Life = baseCard.Life;
            MaxLife = Math.Max(baseCard.MaxLife, baseCard.Life);
            Cost = baseCard.Cost;
            AttackableCount = baseCard.AttackableCount;
            MaxAttackableCount = baseCard.MaxAttackableCount;
            IsSummonDrunkenness = baseCard.IsSummonDrunkenness;
            IsFirstTurn = baseCard.IsFirstTurn;
            IsCantAttackClass = baseCard.IsCantAttackClass;
            var info = baseCard.SkillApplyInformation;
            if (info != null)
            {
                IsIndestructible = info.IsIndestructible;
                IsIndependent = info.IsIndependent;
                if (info.IsGuard) _keywords.Add(AIScriptTokenArgType.GUARD);
                if (info.IsKiller) _keywords.Add(AIScriptTokenArgType.KILLER);
                if (info.IsSneak) _keywords.Add(AIScriptTokenArgType.SNEAK);
                if (info.IsDrain) _keywords.Add(AIScriptTokenArgType.DRAIN);
                if (info.IsRush) _keywords.Add(AIScriptTokenArgType.RUSH);
                if (info.IsQuick) _keywords.Add(AIScriptTokenArgType.QUICK);
            }
            TagCollections = new AITagCollections();
            AttachedTags = new List<AIPlayTag>();
            SurvivedParams = new SurvivedParamCollection();
            if (tags != null)
            {
                foreach (var tag in tags)
                {
                    AddTag(tag);
                }
            }
        }

        /// <summary>
        /// A copy of src for another field.
        /// </summary>
        public AIVirtualCard(AIVirtualCard src, AIVirtualField selfField)
        {
            BaseCard = src.BaseCard;
            SelfField = selfField;
            IsAlly = src.IsAlly;
            IsLeader = src.IsLeader;
            IsUnit = src.IsUnit;
            IsSpell = src.IsSpell;
            IsAmulet = src.IsAmulet;
            IsOnField = src.IsOnField;
            IsEvolution = src.IsEvolution;
            IsDead = src.IsDead;
            Attack = src.Attack;
            Life = src.Life;
            MaxLife = src.MaxLife;
            Cost = src.Cost;
            TempAttack = src.TempAttack;
            TempLife = src.TempLife;
            DamageReceived = src.DamageReceived;
            AttackableCount = src.AttackableCount;
            MaxAttackableCount = src.MaxAttackableCount;
            IsSummonDrunkenness = src.IsSummonDrunkenness;
            IsFirstTurn = src.IsFirstTurn;
            IsCantAttackClass = src.IsCantAttackClass;
            IsIndestructible = src.IsIndestructible;
            IsIndependent = src.IsIndependent;
            DamageCutAmount = src.DamageCutAmount;
            AttackByLifeCount = src.AttackByLifeCount;
            _damageClippingInfoList = src.CloneDamageClippingInfo();
            _keywords = new HashSet<AIScriptTokenArgType>(src._keywords);
            TagCollections = new AITagCollections(src.TagCollections);
            AttachedTags = new List<AIPlayTag>(src.AttachedTags);
            SurvivedParams = new SurvivedParamCollection(src.SurvivedParams);
        }

        public BattleCardBase BaseCard { get; private set; }
        public AIVirtualField SelfField { get; private set; }
        public int CardIndex { get { return BaseCard.Index; } }
        public int BaseId { get { return BaseCard.BaseParameter.BaseCardId; } }

        public bool IsAlly { get; private set; }
        public bool IsLeader { get; private set; }
        public bool IsUnit { get; private set; }
        public bool IsSpell { get; private set; }
        public bool IsAmulet { get; private set; }
        public bool IsOnField { get; set; }
        public bool IsEvolution { get; private set; }
        public bool IsDead { get; private set; }

        public int Attack { get; private set; }
        public int Life { get; private set; }
        public int MaxLife { get; private set; }
        public int Cost { get; private set; }
        public int BaseCost { get { return BaseCard.BaseParameter.Cost; } }
        public int TempAttack { get; private set; }
        public int TempLife { get; private set; }
        public int DamageReceived { get; private set; }

        public int AttackableCount { get; set; }
        public int MaxAttackableCount { get; private set; }
        public bool IsSummonDrunkenness { get; set; }
        public bool IsFirstTurn { get; private set; }
        public bool IsCantAttackClass { get; set; }
        public bool IsIndestructible { get; set; }
        public bool IsIndependent { get; set; }
        public int DamageCutAmount { get; set; }
        public int AttackByLifeCount { get; set; }

        /// <summary>
        /// Can attack now: a living unit on the field with attacks left and not summon-sick.
        /// </summary>
        public bool Attackable
        {
            get { return IsUnit && IsOnField && !IsDead && AttackableCount > 0 && !IsSummonDrunkenness && Attack > 0; }
        }

        public AITagCollections TagCollections { get; private set; }

        /// <summary>
        /// Tags other cards gave this card (GiveTag); they are held, not run.
        /// </summary>
        public List<AIPlayTag> AttachedTags { get; private set; }
        public SurvivedParamCollection SurvivedParams { get; private set; }
        public SummonBuffTagCollection SummonBuffTags { get { return TagCollections.SummonBuffTags; } }
        public SummonEvoTagCollection SummonEvoTags { get { return TagCollections.SummonEvoTags; } }
        public SummonRushTagCollection SummonRushTags { get { return TagCollections.SummonRushTags; } }
        public EvoTokenTagCollection EvoTokenTags { get { return TagCollections.EvoTokenTags; } }

        public void AddTag(AIPlayTag tag)
        {
            TagCollections.AddTag(tag);
            SurvivedParams.AddTag(tag);
        }

        public bool HasKeyword(AIScriptTokenArgType keyword)
        {
            switch (keyword)
            {
                case AIScriptTokenArgType.DAMAGE_CUT: return DamageCutAmount > 0;
                case AIScriptTokenArgType.DAMAGE_CLIP: return _damageClippingInfoList.Count > 0;
                case AIScriptTokenArgType.NOT_BE_ATTACKED: return TagCollections.GetTags(AIPlayTagType.CantBeAttacked).Count > 0;
            }
            return _keywords.Contains(keyword);
        }

        public void SetKeyword(AIScriptTokenArgType keyword, bool isOn)
        {
            if (isOn) _keywords.Add(keyword); else _keywords.Remove(keyword);
        }

        /// <summary>
        /// Worth of the card where it stands: a unit's stats and keywords, an amulet's cost, the
        /// leader's life. A dead card is worth nothing.
        /// </summary>
        public float Value
        {
            get
            {
                if (IsDead)
                {
                    return 0f;
                }
                if (IsLeader)
                {
                    return Life * LEADER_LIFE_VALUE;
                }
                if (!IsUnit)
                {
                    return Cost * VALUE_PER_COST;
                }
                float value = Attack + Life;
                if (HasKeyword(AIScriptTokenArgType.GUARD)) value += 1f;
                if (HasKeyword(AIScriptTokenArgType.KILLER)) value += 1f;
                if (HasKeyword(AIScriptTokenArgType.DRAIN)) value += 0.5f;
                if (HasKeyword(AIScriptTokenArgType.SNEAK)) value += 0.5f;
                if (IsEvolution) value += 0.5f;
                return value;
            }
        }

        public void AddDamage(int damage, bool isSkill = false)
        {
            if (IsDead || damage <= 0)
            {
                return;
            }
            int amount = SimulateDamageAmount(damage, isSkill, false);
            if (amount <= 0)
            {
                return;
            }
            Life -= amount;
            DamageReceived += amount;
            if (Life <= 0)
            {
                Die(true);
            }
            else
            {
                SurvivedParams.DamegedIncrement++;
            }
        }

        /// <summary>
        /// The damage that would be taken: less the damage cut, clipped, and none to a card that
        /// skills can't target (independent) when it comes from a skill.
        /// </summary>
        public int SimulateDamageAmount(int damage, bool isSkill, bool isSpell)
        {
            if (isSkill && IsIndependent)
            {
                return 0;
            }
            int amount = damage - DamageCutAmount;
            foreach (var info in _damageClippingInfoList)
            {
                if (amount <= info.Range)
                {
                    amount = Math.Min(amount, info.Damage);
                }
            }
            return Math.Max(0, amount);
        }

        public void AddDamageClippingInfo(int damage, int range)
        {
            _damageClippingInfoList.Add(new AIDamageClippingInfo(damage, range));
        }

        public List<AIDamageClippingInfo> CloneDamageClippingInfo()
        {
            return new List<AIDamageClippingInfo>(_damageClippingInfoList);
        }

        public void Heal(int heal)
        {
            if (IsDead || heal <= 0)
            {
                return;
            }
            Life = Math.Min(MaxLife, Life + heal);
        }

        /// <summary>
        /// Destroys the card unless it is indestructible; its last words run.
        /// </summary>
        public void Destroy()
        {
            if (IsDead || IsIndestructible)
            {
                return;
            }
            Die(true);
        }

        /// <summary>
        /// Removes the card without last words and without a place in the cemetery.
        /// </summary>
        public void Banish()
        {
            if (IsDead)
            {
                return;
            }
            Die(false);
        }

        /// <summary>
        /// Returns the card to its owner's hand: it leaves the field, worth nothing there.
        /// </summary>
        public void Bounce()
        {
            if (IsDead || IsLeader)
            {
                return;
            }
            IsDead = true;
            IsOnField = false;
        }

        private void Die(bool isDestroy)
        {
            IsDead = true;
            IsOnField = false;
            if (IsLeader)
            {
                return;
            }
            var field = SelfField;
            if (IsAlly) field.CardListSet.AddAllyDestroyedCard(this); else field.CardListSet.AddEnemyDestroyedCard(this);
            if (!isDestroy)
            {
                return;
            }
            field.VirtualCemetery.Add(this);
            foreach (var tag in TagCollections.AllTags)
            {
                switch (tag.Type)
                {
                    case AIPlayTagType.LastwordDamage:
                    case AIPlayTagType.LastwordBanish:
                    case AIPlayTagType.LastwordToken:
                    case AIPlayTagType.LastwordReanimate:
                        if (tag.CheckCondition(this, field.BestPlayPtn, field.ParamQuery, field))
                        {
                            tag.ArgumentExpressions.Execute(this, field, field.BestPlayPtn, field.ParamQuery);
                        }
                        break;
                }
            }
        }

        public void ModifyAttack(int delta, bool isTemp = false)
        {
            if (IsDead)
            {
                return;
            }
            Attack = Math.Max(0, Attack + delta);
            if (isTemp) TempAttack += delta;
        }

        public void ModifyLife(int delta, bool isTemp = false)
        {
            if (IsDead)
            {
                return;
            }
            MaxLife += delta;
            Life += delta;
            if (isTemp) TempLife += delta;
            if (Life <= 0)
            {
                Die(true);
            }
        }

        /// <summary>
        /// Evolves without spending an evolution point: the evolved stats, and a card that was
        /// summoned this turn may attack followers at once.
        /// </summary>
        public void AutoEvolve()
        {
            if (IsDead || !IsUnit || IsEvolution)
            {
                return;
            }
            IsEvolution = true;
            var prm = BaseCard.BaseParameter;
            int atkUp = prm != null ? Math.Max(0, prm.EvoAtk - prm.Atk) : 2;
            int lifeUp = prm != null ? Math.Max(0, prm.EvoLife - prm.Life) : 2;
            Attack += atkUp;
            MaxLife += lifeUp;
            Life += lifeUp;
            if (IsSummonDrunkenness)
            {
                IsSummonDrunkenness = false;
                IsCantAttackClass = true;
                AttackableCount = Math.Max(AttackableCount, 1);
            }
        }

        /// <summary>
        /// A living ally unit on the field, not yet evolved, on a turn its side can evolve.
        /// </summary>
        public bool IsAbleEvolution()
        {
            if (IsDead || !IsUnit || IsEvolution || !IsOnField || !IsAlly)
            {
                return false;
            }
            var player = SelfField.AllyBattlePlayer;
            return player == null || (player.IsEvolve && player.EpTotal > 0);
        }

        public bool IsAccelerated(List<int> playPtn)
        {
            return SelfField.PlayPtnCostCache.IsAccelerated(this, playPtn);
        }

        public bool IsBreakLast(List<int> playPtn)
        {
            return TagCollections.BreakLastTags.EnabledBreakLast(this, playPtn);
        }

        public int GetCostBonus(List<int> playPtn)
        {
            return TagCollections.CostBonusTags.GetCostBonus(this, playPtn);
        }

        /// <summary>
        /// PP that playing this card gives back (PlayRecoverPP tags).
        /// </summary>
        public int GetPlayRecoverPp(List<int> playPtn)
        {
            return GetRecoverPp(AIPlayTagType.PlayRecoverPP, playPtn);
        }

        /// <summary>
        /// PP that this card gives back whenever a card is played (RecoverPP tags).
        /// </summary>
        public int GetTotalRecoverPp(List<int> playPtn)
        {
            return GetRecoverPp(AIPlayTagType.RecoverPP, playPtn);
        }

        private int GetRecoverPp(AIPlayTagType type, List<int> playPtn)
        {
            int pp = 0;
            var field = SelfField;
            foreach (var tag in TagCollections.GetTags(type))
            {
                var recover = tag.ArgumentExpressions as AIRecoverPp;
                if (recover != null && tag.CheckCondition(this, playPtn, field.ParamQuery, field)
                    && (recover.Filters == null || recover.Filters.Count == 0 || field.CheckMatchTargetFiltering(this, null, recover.Filters, playPtn, this)))
                {
                    pp += recover.GetRecoverPpValue(this, playPtn);
                }
            }
            return pp;
        }

        /// <summary>
        /// The card's worth on the field, with its battle bonus and, when it is to be played, its
        /// fanfare bonus.
        /// </summary>
        public float EvaluateValueOnField(List<int> playPtn, bool useBonus, bool isPlay)
        {
            if (IsDead && !isPlay)
            {
                return 0f;
            }
            float value = IsDead ? 0f : Value;
            if (useBonus)
            {
                value += TagCollections.BattleBonusTags.GetBattleBonus(this, playPtn);
                value *= TagCollections.BattleBonusRateTags.HasTag ? TagCollections.BattleBonusRateTags.GetBattleBonusRate(this, playPtn) : 1f;
            }
            if (isPlay)
            {
                value += TagCollections.FanfareBonusTags.GetFanfareBonus(this, playPtn);
            }
            return value;
        }

        /// <summary>
        /// The worth of playing the card itself: its PlayBonus tags, and for a spell its cost.
        /// </summary>
        public float EvaluatePlayValue(List<int> playPtn)
        {
            var field = SelfField;
            float value = IsSpell ? Cost * VALUE_PER_COST : 0f;
            float rate = 1f;
            foreach (var tag in TagCollections.AllTags)
            {
                if ((tag.Type == AIPlayTagType.PlayBonus || tag.Type == AIPlayTagType.PlayBonusRate) && tag.CheckCondition(this, playPtn, field.ParamQuery, field))
                {
                    if (tag.Type == AIPlayTagType.PlayBonus) value += tag.EvalArg(this, playPtn, field.ParamQuery, field);
                    else rate *= tag.EvalArg(this, playPtn, field.ParamQuery, field);
                }
            }
            return value * rate;
        }

        /// <summary>
        /// What the card leaves when it goes: its LeaveToken tags' tokens' worth.
        /// </summary>
        public float EvaluateLeaveValue(List<int> playPtn)
        {
            float value = 0f;
            var field = SelfField;
            foreach (var tag in TagCollections.GetTags(AIPlayTagType.LeaveToken))
            {
                var tokens = tag.ArgumentExpressions as AICommonTokenArgument;
                if (tokens != null && tag.CheckCondition(this, playPtn, field.ParamQuery, field))
                {
                    value += tokens.GetTokenIds(this, playPtn).Count * VALUE_PER_COST;
                }
            }
            return value;
        }

        /// <summary>
        /// The worth of this card being destroyed for its side (its Break tags), less nothing for a
        /// card that is not destroyed; isAttacked leaves out the tags that use EVAL, which the
        /// attack evaluation counts itself.
        /// </summary>
        public float GetBreakBonus(List<int> playPtn, bool isAttacked)
        {
            return TagCollections.BreakBonusTags.GetBreakBonus(this, playPtn);
        }
    }
}
