/*
 * Holds groups of skills in a queue and runs them in the order they were registered, with the
 * battle state and options each group was checked against. Process passes itself to every Execute,
 * so a skill can register further groups; the loop drains the queue, so those groups run in the
 * same call, after the ones already waiting. After each executed skill, dead cards in play on both
 * sides are destroyed. Every effect is chained into one sequential Vfx.
 */
namespace Wizard
{
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// The queue of skills waiting to start (or stop). Process runs them in the order they were
    /// registered, including the ones registered while it runs, until the queue is empty.
    /// </summary>
    public class SkillProcessor
    {
        /// <summary>
        /// Skills to run together, the battle state they were checked against, and what happened.
        /// </summary>
        public class ProcessInfo
        {
            /// <summary>
            /// One skill of a group; IsStop makes Process call Stop instead of Execute, with no
            /// dead-card pass afterwards.
            /// </summary>
            public class Entry
            {
                public SkillBase Skill;
                public IEnumerable<BattleCardBase> FixedTargets;
                public bool IsStop;
            }

            public ProcessInfo(BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerReadOnlyInfoPair pastPlayerInfoPair, SkillConditionCheckerOption option)
            {
                PlayerInfoPair = playerInfoPair;
                PastPlayerInfoPair = pastPlayerInfoPair;
                // A null option becomes a default one, so Execute is never given a null option by
                // a group.
                Option = option ?? new SkillConditionCheckerOption();
                Entries = new List<Entry>();
            }

            public BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; private set; }
            public BattlePlayerReadOnlyInfoPair PastPlayerInfoPair { get; private set; }
            public SkillConditionCheckerOption Option { get; private set; }
            public List<Entry> Entries { get; private set; }

            public bool IsEmpty { get { return Entries.Count == 0; } }

            public void Add(SkillBase skill, IEnumerable<BattleCardBase> fixedTargets, bool isStop)
            {
                Entries.Add(new Entry { Skill = skill, FixedTargets = fixedTargets, IsStop = isStop });
            }
        }

        readonly Queue<ProcessInfo> _queue = new Queue<ProcessInfo>();

        public bool IsEmpty { get { return _queue.Count == 0; } }

        public void Register(ProcessInfo processInfo)
        {
            // Null or empty groups are dropped, so every queued group has at least one entry.
            if (processInfo != null && !processInfo.IsEmpty)
            {
                _queue.Enqueue(processInfo);
            }
        }

        /// <summary>
        /// Runs every registered skill; a card whose life reached 0 meanwhile is destroyed by its
        /// owner after each skill.
        /// </summary>
        public VfxBase Process(BattlePlayerPair playerPair)
        {
            var result = SequentialVfxPlayer.Create();
            while (_queue.Count > 0)
            {
                var info = _queue.Dequeue();
                foreach (var entry in info.Entries)
                {
                    if (entry.IsStop)
                    {
                        result.Register(entry.Skill.Stop());
                        continue;
                    }
                    // A group with no player pair falls back to the skill's own self and opponent
                    // players.
                    var pair = info.PlayerInfoPair ?? new BattlePlayerPair(entry.Skill.SkillPrm.selfBattlePlayer, entry.Skill.SkillPrm.opponentBattlePlayer);
                    result.Register(entry.Skill.Execute(pair, info.Option, this, entry.FixedTargets));
                    // Runs after every executed skill rather than once per group, so cards left
                    // dead by one skill are handled before the next skill of the group executes.
                    result.Register(DestroyDeadCards(entry.Skill));
                }
            }
            return result;
        }

        VfxBase DestroyDeadCards(SkillBase skill)
        {
            var result = ParallelVfxPlayer.Create();
            var self = skill.SkillPrm.selfBattlePlayer;
            var opponent = skill.SkillPrm.opponentBattlePlayer;
            // Without both players nothing is destroyed and an empty parallel Vfx is returned.
            if (self == null || opponent == null)
            {
                return result;
            }
            foreach (var player in new[] { self, opponent })
            {
                // The dead cards are copied first, so InPlayCards is not being enumerated while
                // CardManagement may change it.
                foreach (var card in player.InPlayCards.Where(c => c.IsDead).ToList())
                {
                    // The destroys of both sides go into one parallel Vfx, so they play together.
                    result.Register(player.CardManagement(card, this, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, false));
                }
            }
            return result;
        }
    }
}
