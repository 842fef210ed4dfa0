using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	/// <summary>
	/// The user evolves the follower picked for evolving (from its details or by dragging): the
	/// evolve message shows, then the evolution and its skill targets are handled by the evolution
	/// processors.
	/// </summary>
	public class EvolutionTouchProcessor : ITouchProcessor
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly InputMgr _inputMgr;
		protected readonly IBattleResourceMgr _resourceMgr;
		protected readonly bool _isDetailPanelEvolution;
		protected readonly Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> _getSkillTargetSelectTouchProcessorFunc;
		protected readonly Prediction _prediction;
		ITouchProcessor _nextProcessor;

		public EvolutionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, IBattleResourceMgr resourceMgr, bool isDetailPanelEvolution,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc, Prediction prediction)
		{
			_battleMgr = battleMgr;
			_inputMgr = inputMgr;
			_resourceMgr = resourceMgr;
			_isDetailPanelEvolution = isDetailPanelEvolution;
			_getSkillTargetSelectTouchProcessorFunc = getSkillTargetSelectTouchProcessorFunc;
			_prediction = prediction;
		}

		/// <summary>
		/// The message that asks the user to evolve.
		/// </summary>
		public virtual VfxBase ShowEvolutionMessage()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase Start()
		{
			var card = _battleMgr.OperateMgr.EvolvingCard;
			if (card == null)
			{
				return NullVfx.GetInstance();
			}
			var selectSkills = card.GetSelectTypeSkill(true).ToList();
			_nextProcessor = new EvolutionSimpleProcessor(_battleMgr, card, _inputMgr, selectSkills, _getSkillTargetSelectTouchProcessorFunc);
			return ShowEvolutionMessage();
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
		/// An evolution from the details goes on at once; one by dragging once the touch is let go.
		/// </summary>
		public bool CheckIsEnd()
		{
			return _isDetailPanelEvolution || !_inputMgr.IsPress();
		}
	}
}
