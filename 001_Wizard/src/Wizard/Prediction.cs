using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Foresees what the player's action being chosen will do: it simulates the attack, the
    /// evolution or the selected skill targets on a virtual field of the battle and keeps the
    /// cards that would be destroyed and the damage to each leader.
    /// </summary>
    public class Prediction
    {
        /// <summary>
        /// Whether the game offers the prediction icons (and the setting that shows them).
        /// </summary>
        public static bool _isFeatureEnabled = true;

        private readonly BattleMgrBase _battleMgr;
        private readonly List<BattleCardBase> _selectCards = new List<BattleCardBase>();

        public Prediction(BattleMgrBase battleMgr)
        {
            _battleMgr = battleMgr;
            PredictedDestroyedCards = new List<BattleCardBase>();
        }

        /// <summary>
        /// The cards the predicted action destroys.
        /// </summary>
        public List<BattleCardBase> PredictedDestroyedCards { get; private set; }

        public int PredictedDamageToPlayerLeader { get; private set; }
        public int PredictedDamageToEnemyLeader { get; private set; }

        public void Clear()
        {
            PredictedDestroyedCards.Clear();
            PredictedDamageToPlayerLeader = 0;
            PredictedDamageToEnemyLeader = 0;
            _selectCards.Clear();
        }

        public void SkillSelectClear()
        {
            _selectCards.Clear();
            PredictedDestroyedCards.Clear();
        }

        public void AddSelectCard(BattleCardBase card)
        {
            if (card != null && !_selectCards.Contains(card))
            {
                _selectCards.Add(card);
            }
        }

        /// <summary>
        /// An attack: both cards deal their attack to each other, a leader takes it.
        /// </summary>
        public void Attack(BattleCardBase attacker, BattleCardBase target)
        {
            Predict(attacker, field =>
            {
                var a = field.SearchVirtualCard(attacker);
                var t = field.SearchVirtualCard(target);
                if (a == null || t == null) return;
                int attack = a.TagCollections.AttackByLifeTags.GetRealAttack(a, t, a.Attack);
                t.AddDamage(attack);
                if (!t.IsLeader) a.AddDamage(t.Attack);
            });
        }

        public void Evolve(BattleCardBase card)
        {
            Predict(card, field =>
            {
                var v = field.SearchVirtualCard(card);
                if (v == null) return;
                v.AutoEvolve();
                v.TagCollections.EvoBuffTags.ApplyEvoBuff(v, field.BestPlayPtn, v);
                v.TagCollections.EvoEvoTags.ExecuteEvoEvo(v, field.BestPlayPtn, v);
            });
        }

        /// <summary>
        /// A select skill of playCard on target: the card's play tags run with target chosen.
        /// </summary>
        public void SkillSelect(BattleCardBase playCard, BattleCardBase target, bool isEvolve)
        {
            AddSelectCard(target);
            Predict(playCard, field => RunPlayTags(field, playCard, isEvolve));
        }

        public void SkillSelectTransform(BattleCardBase actCard, BattleCardBase transformCard, BattleCardBase target)
        {
            AddSelectCard(target);
            Predict(actCard, field => RunPlayTags(field, transformCard ?? actCard, false));
        }

        private void RunPlayTags(AIVirtualField field, BattleCardBase card, bool isEvolve)
        {
            var owner = field.SearchVirtualCard(card);
            if (owner == null) return;
            var targets = _selectCards.Select(field.SearchVirtualCard).Where(c => c != null).ToList();
            foreach (var tag in owner.TagCollections.AllTags)
            {
                if (tag.Type != AIPlayTagType.PlayDamage && tag.Type != AIPlayTagType.PlayDestroy && tag.Type != AIPlayTagType.PlayBounce && tag.Type != AIPlayTagType.PlayHeal)
                {
                    continue;
                }
                if (!tag.CheckCondition(owner, field.BestPlayPtn, field.ParamQuery, field, targets.FirstOrDefault())) continue;
                if (tag.ArgumentExpressions is AIPlayDamage && targets.Count > 0)
                {
                    int damage = (int)((AIPlayDamage)tag.ArgumentExpressions).Damage.EvalArg(owner, field.BestPlayPtn, field.ParamQuery, field, targets[0]);
                    targets.ForEach(t => t.AddDamage(damage, true));
                }
                else if (tag.ArgumentExpressions is AIPlayDestroy && targets.Count > 0)
                {
                    field.ApplyAllDestroyToVirtualField(targets);
                }
                else
                {
                    tag.ArgumentExpressions.Execute(owner, field, field.BestPlayPtn, field.ParamQuery, targets.FirstOrDefault());
                }
            }
        }

        // Runs the action on a virtual field of card's battle and keeps its outcome.
        private void Predict(BattleCardBase card, System.Action<AIVirtualField> action)
        {
            PredictedDestroyedCards.Clear();
            PredictedDamageToPlayerLeader = 0;
            PredictedDamageToEnemyLeader = 0;
            if (card == null || _battleMgr == null)
            {
                return;
            }
            var ai = _battleMgr.EnemyAI as EnemyAI;
            var query = ai != null ? ai.ParamQuery : new AIParamQuery(null);
            var field = AIVirtualField.CreateFieldForBattleCard(card, query, null);
            action(field);
            foreach (var vcard in field.CardListSet.BothClassAndInplayCards)
            {
                if (vcard.IsLeader)
                {
                    int damage = vcard.BaseCard.Life - vcard.Life;
                    if (vcard.BaseCard.IsPlayer) PredictedDamageToPlayerLeader = damage; else PredictedDamageToEnemyLeader = damage;
                }
                else if (vcard.IsDead)
                {
                    PredictedDestroyedCards.Add(vcard.BaseCard);
                }
            }
        }
    }
}
