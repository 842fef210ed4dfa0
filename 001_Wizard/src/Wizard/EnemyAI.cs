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

        private static AISetUpData s_bufferedSetUp;

        private AIDeckData _deckData = new AIDeckData();
        private List<AIPolicyData> _policies = new List<AIPolicyData>();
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
        /// Buffers the set-up of the next AI: LoadBufferedBattleState of the AI made for the battle
        /// reads it.
        /// </summary>
        public bool SetUpBattleState(int classId, AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName)
        {
            s_bufferedSetUp = new AISetUpData(classId, logicLv, deckName, styleName, emoteName, !string.IsNullOrEmpty(emoteName), false);
            return LoadBufferedBattleState();
        }

        /// <summary>
        /// Applies the buffered set-up: the class, the logic level and the deck's AI card data.
        /// False when nothing was buffered.
        /// </summary>
        public bool LoadBufferedBattleState()
        {
            var setUp = s_bufferedSetUp;
            if (setUp == null)
            {
                return false;
            }
            LogicLevel = setUp.logicLv;
            _category = (AICategory)Mathf.Clamp(setUp.classID, 0, (int)AICategory.NEMESIS);
            var library = GameMgr.GetIns().GetDataMgr().m_AIDataLibrary;
            var deck = library != null && !string.IsNullOrEmpty(setUp.deckName) ? library.SearchDeckData(setUp.deckName) : null;
            _deckData = deck ?? new AIDeckData();
            StyleQuery = new AIStyleQuery(this, _policies, _category);
            return true;
        }

        /// <summary>
        /// Registers the AI data of a card (its play tags).
        /// </summary>
        public void RegisterCardData(AICardDataAsset asset)
        {
            _deckData.RegisterCardData(asset);
        }

        /// <summary>
        /// Sets the style's policies, as read from the AI's style data.
        /// </summary>
        public void SetPolicies(List<AIPolicyData> policies)
        {
            _policies = policies ?? new List<AIPolicyData>();
            StyleQuery = new AIStyleQuery(this, _policies, _category);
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
            if (target.IsLeader)
            {
                field.RunAfterLeaderAttackSimulation();
            }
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
            return after - before + card.TagCollections.EvoBonusTags.GetEvoBonus(card, playPtn) - 1f;
        }
    }
}
