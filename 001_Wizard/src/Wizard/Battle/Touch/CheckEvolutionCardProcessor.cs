/*
 * Acts as a one-frame step between starting an evolution and carrying it out. It finishes after
 * its first Update, calls BeforeEvolutionCard for the acting card, and then chooses the next
 * processor. If any selected skill is a choice type, the next processor is a ChoiceTouchProcessor.
 * Otherwise, a non-empty skill list plays the start-of-target-select effects and asks the injected
 * factory for a target-select processor. An empty list goes straight to EvolutionCardProcessor.
 * When TouchControl reports a forced end, no next processor is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public class CheckEvolutionCardProcessor : ITouchProcessor
    {
        protected InputMgr _inputMgr;

        private readonly OperateMgr _operateMgr;
        private readonly BattleMgrBase _battleManager;
        private readonly BattleCardBase _actCard;
        private SkillBase _selectSkill;
        private List<SkillBase> _selectSkills;
        /// <summary>
        /// Caller-supplied factory for the target-select processor. End passes it the acting card,
        /// no preselected cards, the skill list and true.
        /// </summary>
        private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
        private Func<VfxBase> OnStartEvolveSkillTargetSelect;
        private Func<VfxBase> OnAfterEvolveDragSelect;
        /// <summary>
        /// Counts Update calls. CheckIsEnd turns true once this is above zero, so the processor
        /// ends after a single Update.
        /// </summary>
        private int _count = 0;

        public CheckEvolutionCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr, List<SkillBase> selectSkills,
            Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
            Func<VfxBase> onStartEvolveSkillTargetSelect = null, Func<VfxBase> onAfterEvolveDragSelect = null)
        {
            _battleManager = battleMgr;
            _operateMgr = battleMgr.OperateMgr;
            _actCard = actCard;
            _inputMgr = inputMgr;
            _selectSkills = selectSkills;
            _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
            OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
            OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
        }

        public VfxBase Start()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, UnityEngine.Camera camera)
        {
            _count++;
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            // Runs before the forced-end check, so BeforeEvolutionCard is called even when the
            // touch was force-ended.
            _operateMgr.BeforeEvolutionCard(_actCard);

            VfxBase vfx = NullVfx.GetInstance();

            ITouchProcessor nextProcessor = null;

            if (!_battleManager.TouchControl.IsForceEnd)
            {
                // Choice skills win: a list that mixes choice and plain skills still goes to
                // ChoiceTouchProcessor.
                if (_selectSkills.Any(s => s.IsChoiceType == true))
                {
                    nextProcessor = new ChoiceTouchProcessor(_battleManager, _actCard, _battleManager.TouchControl.GetPrediction(), _selectSkills, true);
                }
                else if (_selectSkills.IsNotNullOrEmpty())
                {
                    // Only this branch replaces the NullVfx result, handing the
                    // start-of-target-select effects back as this processor's vfx.
                    vfx = OnStartEvolveSkillTargetSelect.GetAllFuncVfxResults();
                    nextProcessor = _getSkillTargetSelectTouchProcessorFunc(_actCard, null, _selectSkills, true);
                }
                else
                {
                    // With no skills to target, evolution runs directly. OnAfterEvolveDragSelect
                    // is passed on so it plays after the evolution in EvolutionCardProcessor.End.
                    nextProcessor = new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, null, OnAfterEvolveDragSelect);
                }
            }

            return new VfxWith<ITouchProcessor>(vfx, nextProcessor);
        }

        public virtual bool CheckIsEnd()
        {
            return _count > 0;
        }
    }
}
