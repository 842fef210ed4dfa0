/*
 * Starts an evolution step: it checks that the card is in play and can evolve, marks the player
 * view as selecting evolution skills, and builds a CheckEvolutionCardProcessor from the same
 * inputs. Update does no work, and CheckIsEnd always returns true. End passes the built processor
 * on, or null if Start returned early.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using Wizard.Battle;
using System;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

namespace Wizard.Battle.Touch
{
    public class EvolutionSimpleProcessor : ITouchProcessor
    {
        private BattleMgrBase _battleMgr;
        private BattleCardBase _card;
        private InputMgr _inputMgr;
        private List<SkillBase> _selectSkills;
        private CheckEvolutionCardProcessor _nextProcessor;

        private readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
        private readonly Func<VfxBase> OnStartEvolveSkillTargetSelect;

        public EvolutionSimpleProcessor(BattleMgrBase battleMgr, BattleCardBase card, InputMgr inputMgr, List<SkillBase> selectSkills, 
            Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc = null, Func<VfxBase> onStartEvolveSkillTargetSelect = null)
        {
            _battleMgr = battleMgr;
            _card = card;
            _inputMgr = inputMgr;
            _selectSkills = selectSkills;
            _getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
            this.OnStartEvolveSkillTargetSelect = onStartEvolveSkillTargetSelect;
        }

        public VfxBase Start()
        {
            // CanEvolution is called with false as its second argument. If either check fails,
            // Start returns before changing any state, so _nextProcessor stays null.
            if(_card.SelfBattlePlayer.CanEvolution(_card, false) == false
            || _card.IsInplay == false) {
                return NullVfx.GetInstance();
            }

            var battlePlayer = _battleMgr.BattlePlayer;
            battlePlayer.PlayerBattleView._isEvolutionSkillSelect = true;

            // 選択スキルがなければ、クリックを停止
            if(_selectSkills.IsNotNullOrEmpty() == false) {
                _battleMgr.BattleUIContainer.DisableMenu();
                BattleLogManager.GetInstance().DisableButton();
            }
            // The skill list and both optional callbacks are passed on unchanged, so a callback
            // left null in the constructor reaches the next processor as null.
            _nextProcessor = new CheckEvolutionCardProcessor(_battleMgr, _card, _inputMgr, _selectSkills, _getSkillTargetSelectTouchProcessorFunc, this.OnStartEvolveSkillTargetSelect, null);
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), _nextProcessor);
        }

        /// <summary>
        /// Because this returns true, the processor finishes on its first check unless a subclass
        /// overrides it.
        /// </summary>
        public virtual bool CheckIsEnd()
        {
            return true;
        }
    }
}
