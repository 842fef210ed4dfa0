using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

namespace Wizard
{
    /// <summary>
    /// The computer opponent. Each step of its turn it copies the battle into a virtual field,
    /// looks for a turn that defeats the player, else ranks its plays, attacks and evolutions with
    /// the cards' AI tags and runs the best one through the battle's operations; with nothing
    /// worth doing it ends the turn.
    /// </summary>
    public class EnemyAI : IEnemyAI
    {
        /// <summary>
        /// Share of a card's break bonus counted when it is played to stay on the field.
        /// </summary>
        public const float BREAKBONUS_RATE_ON_FIELD = 0.5f;

        /// <summary>
        /// Frames a step may think before it plays out its turn with the simple logic.
        /// </summary>
        private const int THINK_FRAME_LIMIT = 600;

        private static readonly List<int> s_emptyPlayPtn = new List<int>();

        /// <summary>
        /// The play pattern with no card. Shared: never change it.
        /// </summary>
        public static List<int> EmptyPlayPtn { get { return s_emptyPlayPtn; } }

        public static bool IsSameValue(float lhs, float rhs)
        {
            return Mathf.Abs(lhs - rhs) < 0.0001f;
        }

        private AIDeckData _deckData = new AIDeckData();
        private readonly List<AIPolicyData> _policies = new List<AIPolicyData>();
        private readonly Dictionary<int, AIHandPlayEstimator> _handPlayEstimators = new Dictionary<int, AIHandPlayEstimator>();
        private IEnumerator _coroutine;
        private AICategory _category = AICategory.ALL;

        public EnemyAI()
        {
            ParamQuery = new AIParamQuery(this);
            tokenManager = new AITokenManager(this);
            StyleQuery = new AIStyleQuery(this, _policies, _category);
            LogicLevel = AI_LOGIC_LV.STRONG;
        }

        public BattlePlayerBase SelfBattlePlayer { get; private set; }
        public BattlePlayerBase OpponentBattlePlayer { get; private set; }
        public AIParamQuery ParamQuery { get; private set; }
        public AIStyleQuery StyleQuery { get; private set; }
        public AITokenManager tokenManager { get; private set; }
        public AI_LOGIC_LV LogicLevel { get; private set; }
        public AIVirtualField CurrentVirtualField { get; private set; }

        /// <summary>
        /// The turn the lethal search found, written by AILethalSimulator; null when none.
        /// </summary>
        public List<AIPlayOutAction> Cr_playoutActionSequence { get; set; }

        /// <summary>
        /// Steps still to play with the simple logic after a recovery (the operations the
        /// interrupted turn had queued).
        /// </summary>
        public int WeakLogicRecoveryCountdown { get; set; }

        public bool IsRunWeakLogic { get; private set; }

        public bool IsBattleEnd
        {
            get
            {
                var mgr = SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr : null;
                return mgr == null || mgr.IsBattleEnd;
            }
        }

        /// <summary>
        /// Takes the enemy AI set-up that the data manager holds for this battle (logic level, AI
        /// deck and play style, set with the enemy deck): the deck's AI card data and the style's
        /// policies become the AI's. False when that deck is not loaded; the AI then plays on the
        /// cards' own worth.
        /// </summary>
        public bool LoadBufferedBattleState()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            LogicLevel = (AI_LOGIC_LV)Mathf.Clamp(dataMgr.m_EnemyAILogicLevel, (int)AI_LOGIC_LV.WEAK, (int)AI_LOGIC_LV.STRONG);
            AIDeckData deck = null;
            var fileNames = Data.Master != null ? Data.Master.AIDeckFileNameList : null;
            if (fileNames != null && fileNames.GetFileNameList().Count > 0)
            {
                try
                {
                    deck = dataMgr.m_AIDataLibrary.SearchDeckData("ai/" + fileNames.GetFileName(dataMgr.m_EnemyAIDeckId));
                }
                catch (KeyNotFoundException)
                {
                    deck = null;
                }
            }
            _deckData = deck ?? new AIDeckData();
            // The play style file of the style id, in the AI folder as the deck's.
            string styleName = Data.Master != null ? Data.Master.AIStyleFileNameList.GetFileName(dataMgr.m_EnemyAIStyleId) : string.Empty;
            _policies.Clear();
            if (styleName.Length > 0)
            {
                _policies.AddRange(dataMgr.m_AIDataLibrary.LoadStyleData("ai/" + styleName));
            }
            StyleQuery = new AIStyleQuery(this, _policies, _category);
            return deck != null;
        }

        public AICardData SearchCardData(int baseCardId)
        {
            return _deckData.SearchCardData(baseCardId);
        }

        /// <summary>
        /// The AI play tags of a card, by its base id; null for a card with no AI data.
        /// </summary>
        public List<AIPlayTag> GetCardTags(BattleCardBase card)
        {
            if (card == null || card.BaseParameter == null)
            {
                return null;
            }
            var data = _deckData.SearchCardData(card.BaseParameter.BaseCardId);
            return data != null ? data.Tags : null;
        }

        public bool IsAllyCard(BattleCardBase card)
        {
            return SelfBattlePlayer != null && card.IsPlayer == SelfBattlePlayer.IsPlayer;
        }

        public void InitOnGame(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
        {
            SelfBattlePlayer = selfBattlePlayer;
            OpponentBattlePlayer = opponentBattlePlayer;
            // The AI's class is the one most of its non-neutral cards belong to.
            var clans = selfBattlePlayer.DeckCardList.Concat(selfBattlePlayer.HandCardList)
                .Where(c => c.BaseParameter != null && (int)c.BaseParameter.Clan > 0)
                .GroupBy(c => (int)c.BaseParameter.Clan).OrderByDescending(g => g.Count()).FirstOrDefault();
            _category = clans != null && clans.Key <= (int)AICategory.NEMESIS ? (AICategory)clans.Key : AICategory.ALL;
            StyleQuery = new AIStyleQuery(this, _policies, _category);
            tokenManager.Clear();
            RefreshField(EmptyPlayPtn);
        }

        public void ExecuteEnemyAI(bool isFirstStep)
        {
            StopEnemyAI();
            _coroutine = ThinkTurn();
            EnemyAICoroutine.GetInstance().StartCoroutine(_coroutine);
        }

        public void StopEnemyAI()
        {
            if (_coroutine != null)
            {
                EnemyAICoroutine.GetInstance().StopCoroutine(_coroutine);
                _coroutine = null;
            }
        }

        /// <summary>
        /// The targets the AI picks for a play (ChooseAction) or an evolution, one a select skill.
        /// </summary>
        public void SelectSkillTarget(BattleCardBase actCard, bool isEvol, List<int> playPtn = null)
        {
            var mgr = SelfBattlePlayer.BattleMgr;
            var targets = ParamQuery.GetSkillTargetsForEstimator(actCard, actCard.GetSelectTypeSkill(isEvol).ToList(), Pair);
            for (int i = 0; i < targets.Count; i++)
            {
                mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.BattleCardSelect(actCard, targets[i], SelfBattlePlayer.IsPlayer, i == targets.Count - 1));
            }
        }

        public VfxBase GetEmote(AIEmoteCmdType cmdType, BattleCardBase card = null, BattleCardBase attacker = null, List<BattleCardBase> targets = null,
            ClassCharaPrm.EmotionType receivedEmoteType = ClassCharaPrm.EmotionType.NULL, int emoteInput = -1)
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The estimate of playing the handIndex-th hand card on the current field, made once a step.
        /// </summary>
        public AIHandPlayEstimator GetHandPlayEstimator(int handIndex)
        {
            AIHandPlayEstimator estimator;
            if (!_handPlayEstimators.TryGetValue(handIndex, out estimator))
            {
                estimator = new AIHandPlayEstimator(ParamQuery, handIndex, CurrentVirtualField.AllyHandCards[handIndex], Pair, this);
                _handPlayEstimators.Add(handIndex, estimator);
            }
            return estimator;
        }

        private BattlePlayerPair Pair
        {
            get { return new BattlePlayerPair(SelfBattlePlayer, OpponentBattlePlayer); }
        }

        /// <summary>
        /// Makes the virtual field of the battle as it is now.
        /// </summary>
        public AIVirtualField RefreshField(List<int> playPtn)
        {
            _handPlayEstimators.Clear();
            CurrentVirtualField = AIVirtualField.CreateTemporaryVirtualField(this, ParamQuery, StyleQuery, Pair, playPtn);
            return CurrentVirtualField;
        }

        private IEnumerator ThinkTurn()
        {
            var mgr = SelfBattlePlayer.BattleMgr;
            while (true)
            {
                yield return null;
                if (IsBattleEnd)
                {
                    yield break;
                }
                if (!mgr.VfxMgr.IsEnd)
                {
                    continue;
                }
                if (WeakLogicRecoveryCountdown > 0 || LogicLevel == AI_LOGIC_LV.WEAK)
                {
                    IsRunWeakLogic = true;
                    if (WeakLogicRecoveryCountdown > 0) WeakLogicRecoveryCountdown--;
                    yield return EnemyAITimeOverLogic.Move(mgr, SelfBattlePlayer, OpponentBattlePlayer);
                    IsRunWeakLogic = false;
                    yield break;
                }

                RefreshField(EmptyPlayPtn);
                Cr_playoutActionSequence = null;
                var lethal = new AILethalSimulator(this);
                int frames = 0;
                var search = lethal.Simulate(Pair, GetBestPlayPtn());
                while (search.MoveNext() && frames++ < THINK_FRAME_LIMIT)
                {
                    yield return null;
                }
                if (IsBattleEnd)
                {
                    yield break;
                }

                var action = Cr_playoutActionSequence != null && Cr_playoutActionSequence.Count > 0
                    ? Cr_playoutActionSequence[0]
                    : ChooseAction();
                if (LogicLevel == AI_LOGIC_LV.STRONG && action != null && action.Command == PlayOutCommand.ATTACK)
                {
                    // The order of the attacks is searched as a whole; its first attack is made.
                    var attackSearch = new BestInstantAttackAI(this, ParamQuery);
                    yield return attackSearch._CrSimulate(CurrentVirtualField, GetPlayPlans());
                    var first = attackSearch.Cr_FirstActionInfo;
                    if (first != null && first.Actor != null && (first.IsAttackLeader || first.Target != null))
                    {
                        var target = first.IsAttackLeader ? OpponentBattlePlayer.Class : first.Target.BaseCard;
                        action = new AIPlayOutAction(PlayOutCommand.ATTACK, first.Actor.BaseCard, new List<BattleCardBase> { target });
                    }
                }
                if (action == null || action.Command == PlayOutCommand.TURNEND)
                {
                    mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.TurnEndOperation(SelfBattlePlayer.IsPlayer));
                    yield break;
                }
                RunAction(mgr, action);
            }
        }

        private void RunAction(BattleMgrBase mgr, AIPlayOutAction action)
        {
            bool isPlayer = SelfBattlePlayer.IsPlayer;
            switch (action.Command)
            {
                case PlayOutCommand.PLAY:
                    mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(action.Card, isPlayer, action.Targets, false, null));
                    break;
                case PlayOutCommand.ATTACK:
                    mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(action.Card, action.Targets[0], isPlayer));
                    break;
                case PlayOutCommand.EVOLVE:
                    mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(action.Card, isPlayer, action.Targets ?? new List<BattleCardBase>(), null));
                    break;
            }
        }

        /// <summary>
        /// The hand cards to play this turn, best first, as far as the PP goes: the cards whose play
        /// is worth something, ordered by their priority.
        /// </summary>
        public List<int> GetBestPlayPtn()
        {
            var field = CurrentVirtualField;
            var candidates = new List<int>();
            for (int i = 0; i < field.AllyHandCards.Count; i++)
            {
                if (field.AllyHandCards[i].BaseCard.Movable(true) && ScorePlay(field, i) > 0f)
                {
                    candidates.Add(i);
                }
            }
            candidates.Sort(new PriorityComparer(this, candidates));
            var playPtn = new List<int>();
            int pp = SelfBattlePlayer.Pp;
            foreach (int index in candidates)
            {
                int cost = field.AllyHandCards[index].Cost;
                if (cost <= pp)
                {
                    playPtn.Add(index);
                    pp -= cost;
                }
            }
            field.PlayPtnCostCache.RegistPlayPtnCostInfo(playPtn, field.AllyHandCards, SelfBattlePlayer.Pp);
            field.BestPlayPtn = playPtn;
            return playPtn;
        }

        /// <summary>
        /// The plays to score after the attacks, by how many allies die in them: the best play
        /// pattern with the tokens each of its cards brings, the same whatever dies.
        /// </summary>
        public PlayPtnWithToken[] GetPlayPlans()
        {
            var field = CurrentVirtualField;
            var playPtn = field.BestPlayPtn;
            var tokens = new List<TokenPlayPattern>();
            foreach (int index in playPtn)
            {
                var ids = ParamQuery.GetAddedCardIdsWhenPlayout(field.AllyHandCards[index].BaseCard);
                tokens.Add(new TokenPlayPattern(index, ids.Count * AIVirtualCard.VALUE_PER_COST, ids));
            }
            var plans = new PlayPtnWithToken[field.AllyInplayCards.Count + 1];
            for (int i = 0; i < plans.Length; i++)
            {
                plans[i] = new PlayPtnWithToken(playPtn, tokens);
            }
            return plans;
        }

        /// <summary>
        /// The best action now by the cards' scorers: a play, an attack or an evolution, whichever
        /// is worth the most; null when none is worth doing.
        /// </summary>
        public AIPlayOutAction ChooseAction()
        {
            var field = CurrentVirtualField;
            var playPtn = field.BestPlayPtn;
            AIPlayOutAction best = null;
            float bestScore = 0f;

            for (int i = 0; i < field.AllyHandCards.Count; i++)
            {
                var card = field.AllyHandCards[i];
                if (!card.BaseCard.Movable(true) || card.Cost > SelfBattlePlayer.Pp) continue;
                if (!card.IsSpell && field.AllyInplayCards.Count(c => !c.IsDead) >= AIVirtualField.MAX_INPLAY) continue;
                float score = ScorePlay(field, i);
                if (score > bestScore)
                {
                    var selectSkills = card.BaseCard.GetSelectTypeSkill(false).ToList();
                    var targets = selectSkills.Count > 0 ? ParamQuery.GetSkillTargetsForEstimator(card.BaseCard, selectSkills, Pair) : null;
                    best = new AIPlayOutAction(PlayOutCommand.PLAY, card.BaseCard, targets);
                    bestScore = score;
                }
            }

            var opponentInplay = OpponentBattlePlayer.InPlayCards.ToList();
            foreach (var attacker in field.AllyInplayCards)
            {
                if (attacker.IsDead || !attacker.Attackable) continue;
                foreach (var target in field.CardListSet.EnemyClassAndInplayCards)
                {
                    if (target.IsDead || !ParamQuery.IsAttackPossible(attacker.BaseCard, target.BaseCard, opponentInplay)) continue;
                    float score = ScoreAttack(field, attacker, target, playPtn);
                    if (score > bestScore)
                    {
                        best = new AIPlayOutAction(PlayOutCommand.ATTACK, attacker.BaseCard, new List<BattleCardBase> { target.BaseCard });
                        bestScore = score;
                    }
                }
            }

            foreach (var card in field.AllyInplayCards)
            {
                if (card.IsDead || !ParamQuery.IsAbleEvoCard(card.BaseCard)) continue;
                float score = ScoreEvolve(field, card, playPtn);
                if (score > bestScore)
                {
                    var targets = ParamQuery.GetEvoSelectCandidates(card.BaseCard, Pair);
                    var target = targets.Count == 0 ? null : (targets.Contains(OpponentBattlePlayer.Class) ? OpponentBattlePlayer.Class : targets[0]);
                    best = new AIPlayOutAction(PlayOutCommand.EVOLVE, card.BaseCard, target != null ? new List<BattleCardBase> { target } : null);
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>
        /// The worth of playing the handIndex-th card: what it and the tokens it brings add to the
        /// field, its play and fanfare bonuses, the play bonuses other cards give it, and the
        /// damage it deals the opposing leader.
        /// </summary>
        public float ScorePlay(AIVirtualField field, int handIndex)
        {
            var card = field.AllyHandCards[handIndex];
            var playPtn = new List<int> { handIndex };
            float score = card.EvaluatePlayValue(playPtn);
            if (!card.IsSpell)
            {
                score += card.EvaluateValueOnField(playPtn, true, true);
            }
            else
            {
                score += card.TagCollections.FanfareBonusTags.GetFanfareBonus(card, playPtn);
            }
            score += new HandEvaluationTagHoldersCollection(field.CardListSet.BothClassAndInplayCards).GetPlayBonus(card, field, playPtn);
            score += ParamQuery.GetPriority(card, playPtn) * 0.01f;
            var tokens = ParamQuery.GetAddedCardIdsWhenPlayout(card.BaseCard);
            score += tokens.Count * AIVirtualCard.VALUE_PER_COST;
            if (field == CurrentVirtualField)
            {
                // The play run through the battle's rules on a clone: the leader damage its skills
                // deal and the other cards it brings into play.
                var estimator = GetHandPlayEstimator(handIndex);
                score += estimator.SkillDamageToOpponentLeaderByPlay * AIVirtualCard.LEADER_LIFE_VALUE;
                if (estimator.InplayEstimations != null)
                {
                    score += estimator.InplayEstimations.Where(c => c.CardIndex != card.CardIndex && !c.IsLeader).Sum(c => c.Value);
                }
            }
            return score;
        }

        /// <summary>
        /// The worth of an attack, simulated on a copy of the field: what the opposing side loses
        /// less what the AI's side loses, with the attacker's and target's battle tags.
        /// </summary>
        public float ScoreAttack(AIVirtualField field, AIVirtualCard attacker, AIVirtualCard target, List<int> playPtn)
        {
            var sim = new AIVirtualField(field);
            var a = sim.CardListSet.AllCards.First(c => c.CardIndex == attacker.CardIndex && c.IsAlly);
            var t = sim.CardListSet.AllCards.First(c => c.CardIndex == target.CardIndex && !c.IsAlly);
            float before = AISimulationUtility.EvaluateField(sim, EvaluationType.SELF_TURN);
            SimulateAttack(sim, a, t);
            if (t.IsLeader)
            {
                sim.RunAfterLeaderAttackSimulation();
            }
            float after = AISimulationUtility.EvaluateField(sim, EvaluationType.SELF_TURN);
            float score = after - before;
            if (!t.IsLeader)
            {
                score += attacker.TagCollections.EnemyBattleBonusTags.GetEnemyBattleBonus(attacker, target, playPtn);
                score *= attacker.TagCollections.EnemyBattleBonusRateTags.GetEnemyBattleBonusRate(attacker, target, playPtn);
            }
            return score;
        }

        /// <summary>
        /// One attack on a virtual field: engage tags, the exchange of damage (a leader strikes
        /// back with nothing), then the attack and clash tags.
        /// </summary>
        public static void SimulateAttack(AIVirtualField field, AIVirtualCard attacker, AIVirtualCard target)
        {
            attacker.TagCollections.AttackBuffTags.ExecuteAttackBuff(field, attacker, target);
            int attack = attacker.TagCollections.AttackByLifeTags.GetRealAttack(attacker, target, attacker.Attack);
            int counter = target.IsLeader ? 0 : target.Attack;
            target.AddDamage(attack);
            if (!target.IsLeader)
            {
                attacker.AddDamage(counter);
                attacker.TagCollections.ClashTags.Execute(attacker, target);
            }
            attacker.TagCollections.AttackDamageTags.Execute(attacker, target);
            attacker.AttackableCount = Mathf.Max(0, attacker.AttackableCount - 1);
        }

        /// <summary>
        /// The worth of evolving a card: its evolved stats on a copy of the field with the evolve
        /// tags, and its evolve bonuses.
        /// </summary>
        public float ScoreEvolve(AIVirtualField field, AIVirtualCard card, List<int> playPtn)
        {
            var sim = new AIVirtualField(field);
            var c = sim.CardListSet.AllCards.First(x => x.CardIndex == card.CardIndex && x.IsAlly);
            float before = AISimulationUtility.EvaluateField(sim, EvaluationType.SELF_TURN);
            c.AutoEvolve();
            c.TagCollections.EvoBuffTags.ApplyEvoBuff(c, playPtn, c);
            c.TagCollections.EvoTokenTags.ApplyEvoToken(c, playPtn, c);
            float after = AISimulationUtility.EvaluateField(sim, EvaluationType.SELF_TURN);
            float score = after - before + card.TagCollections.EvoBonusTags.GetEvoBonus(card, playPtn) - 1f;
            // The evolution run through the battle's rules on a clone: the leader damage its skills
            // deal and the other cards it brings into play.
            var estimator = new AIEvolutionEstimator(card, Pair, ParamQuery, this);
            score += estimator.SkillDamageToOpponentLeaderByEvolving * AIVirtualCard.LEADER_LIFE_VALUE;
            if (estimator.EvolutionEstimations != null)
            {
                score += estimator.EvolutionEstimations.Where(c => c.CardIndex != card.CardIndex && !c.IsLeader).Sum(c => c.IsAlly ? c.Value : -c.Value);
            }
            return score;
        }
    }
}
