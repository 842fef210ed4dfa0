namespace Wizard
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle.View.Vfx;

    /// <summary>
    /// The skills of one card, in the order of its card data, and the starts at each timing.
    /// </summary>
    public class SkillCollectionBase : IEnumerable<SkillBase>
    {
        protected readonly List<SkillBase> _skillList = new List<SkillBase>();
        protected readonly BattleCardBase _ownerCard;

        public SkillCollectionBase(BattleCardBase ownerCard)
        {
            _ownerCard = ownerCard;
        }

        public int Count { get { return _skillList.Count; } }

        public SkillBase this[int index] { get { return _skillList[index]; } }

        public void Add(SkillBase skill)
        {
            _skillList.Add(skill);
        }

        public void AddRange(IEnumerable<SkillBase> skills)
        {
            _skillList.AddRange(skills);
        }

        public bool Remove(SkillBase skill)
        {
            return _skillList.Remove(skill);
        }

        public void Clear()
        {
            _skillList.Clear();
        }

        public IEnumerator<SkillBase> GetEnumerator()
        {
            return _skillList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gives the option of a skill the battle state its variables are read from.
        /// </summary>
        public static void SetupOptionValue(SkillOptionValue optionValue, BattlePlayerReadOnlyInfoPair playerInfoPair, SkillProcessor skillProcessor, BattleCardBase ownerCard, SkillConditionCheckerOption option, bool isPast)
        {
            optionValue.SetupFilterVariable(playerInfoPair, skillProcessor, ownerCard, isPast, option);
        }

        /// <summary>
        /// The skills of one timing, with the battle state to check them against.
        /// </summary>
        public SkillProcessor.ProcessInfo CreateProcessInfoWithPast(Func<SkillBase, uint> getTiming, SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerReadOnlyInfoPair pastPlayerInfoPair, SkillConditionCheckerOption option)
        {
            var info = new SkillProcessor.ProcessInfo(playerInfoPair, pastPlayerInfoPair, option);
            foreach (var skill in _skillList.Where(s => getTiming(s) != 0).ToList())
            {
                SetupOptionValue(skill.OptionValue, playerInfoPair, skillProcessor, _ownerCard, option, false);
                info.Add(skill, null, false);
            }
            return info;
        }

        public SkillProcessor.ProcessInfo CreateProcessInfo(Func<SkillBase, uint> getTiming, SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option)
        {
            return CreateProcessInfoWithPast(getTiming, skillProcessor, playerInfoPair, null, option);
        }

        /// <summary>
        /// The fanfare (when played) skills of the card.
        /// </summary>
        public virtual VfxWith<SkillProcessor.ProcessInfo> CreateWhenPlayInfo(BattleCardBase playCard, SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair playerInfoPair, BattlePlayerReadOnlyInfoPair pastPlayerInfoPair, SkillConditionCheckerOption option)
        {
            var processInfo = CreateProcessInfoWithPast(s => s.OnWhenPlayStart, skillProcessor, playerInfoPair, pastPlayerInfoPair, option);
            return new VfxWith<SkillProcessor.ProcessInfo>(NullVfx.GetInstance(), processInfo);
        }

        /// <summary>
        /// Whether a fanfare skill of the card makes the user pick targets and could start now.
        /// </summary>
        public bool CheckWhenPlaySelectTargetSkillCondition
        {
            get { return CheckWhenPlay(s => s.IsUserSelectType); }
        }

        /// <summary>
        /// Whether a fanfare skill of the card makes the user choose among cards and could start now.
        /// </summary>
        public bool CheckWhenPlayChoice
        {
            get { return CheckWhenPlay(s => s.IsChoiceType); }
        }

        bool CheckWhenPlay(Func<SkillBase, bool> kind)
        {
            if (_ownerCard == null || _ownerCard.SelfBattlePlayer == null)
            {
                return false;
            }
            var pair = new BattlePlayerReadOnlyInfoPair(_ownerCard.SelfBattlePlayer, _ownerCard.OpponentBattlePlayer);
            return _skillList.Where(s => s.OnWhenPlayStart != 0 && kind(s)).Any(s => s.CheckCondition(pair, null, new SkillConditionCheckerOption(), true));
        }

        /// <summary>
        /// Whether any fanfare skill would start if the card were played now.
        /// </summary>
        public virtual bool CheckWhenPlayCondition(BattlePlayerReadOnlyInfoPair playerInfoPair, bool isPrePlay)
        {
            return _skillList.Where(s => s.OnWhenPlayStart != 0).Any(s => s.CheckCondition(playerInfoPair, null, new SkillConditionCheckerOption(), isPrePlay));
        }
    }
}
