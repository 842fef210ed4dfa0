/*
 * Final step of an evolution touch, which ends on its first check. End clears the view's
 * evolution-skill-select flag. If evolution follows a skill target selection, it also confirms the
 * last selected card locally and over the network. It then returns a sequence of the evolution
 * itself followed by the after-drag effects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    /// <summary>
    /// 進化
    /// </summary>
    public class EvolutionCardProcessor : ITouchProcessor
    {
        /// <summary>
        /// Starts as an empty delegate. The constructor adds a handler that clears
        /// _isEvolutionSkillSelect, and End raises it before anything else.
        /// </summary>
        public event Action OnEnd = delegate { };
        protected BattleCardBase _selectedCard;
        protected InputMgr _inputMgr;

        private readonly BattleMgrBase _battleMgr;
        private readonly OperateMgr _operateMgr;
        private readonly BattleCardBase _actCard;
        /// <summary>
        /// Only when this is true is the last selected card confirmed before evolving.
        /// </summary>
        private readonly bool _isEvolveAfterSkillTargetSelect;

        private List<BattleCardBase> _selectedCards;
        private Func<VfxBase> OnAfterEvolveDragSelect;

        public EvolutionCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr, List<SkillBase> selectSkills, List<BattleCardBase> selectCards = null, Func<VfxBase> onAfterEvolveDragSelect = null, bool isEvolveAfterSkillTargetSelect = false)
        {
            _battleMgr = battleMgr;
            _operateMgr = battleMgr.OperateMgr;
            _actCard = actCard;
            _inputMgr = inputMgr;
            _selectedCards = selectCards;
            OnEnd += () =>
            {
                battleMgr.BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
            };
            OnAfterEvolveDragSelect = onAfterEvolveDragSelect;
            _isEvolveAfterSkillTargetSelect = isEvolveAfterSkillTargetSelect;
        }

        public VfxBase Start()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, UnityEngine.Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            OnEnd();
            // Needs a non-empty selection as well. With a null or empty list, only the evolution
            // runs.
            if (_isEvolveAfterSkillTargetSelect && _selectedCards?.Any() == true)
            {
                //手と任意スキル対象選択したのを効果に反映.
                var lastCard = _selectedCards.Last();
                //未確定のカードを確定.
                _battleMgr.OperateMgr.CompleteSelectCard(lastCard);
                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, _battleMgr, lastCard);
            }

            // Sequential, so the after-drag effects follow the evolution vfx. _selectedCards is
            // passed through even when null.
            var vfx = SequentialVfxPlayer.Create(new[]{
                _operateMgr.EvolutionCard(_actCard, true, _selectedCards),
                OnAfterEvolveDragSelect.GetAllFuncVfxResults()});

            return new VfxWith<ITouchProcessor>(vfx);
        }

        public virtual bool CheckIsEnd()
        {
            // Ends on its first check, so End follows Start directly.
            return true;
        }
    }
}
