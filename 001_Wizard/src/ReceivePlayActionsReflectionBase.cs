using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays on this client the skill target selection and the choice that another user makes, as
/// the server reports them step by step: the selection starts on the acting card, targets or
/// choice cards are picked, and on completion the card acts with them.
/// </summary>
public abstract class ReceivePlayActionsReflectionBase
{
	/// <summary>
	/// The choice cards picked so far and whether the choice is followed by a target selection.
	/// </summary>
	public class CompleteChoiceData
	{
		public List<int> ChoiceIds { get; set; } = new List<int>();

		public bool IsEvolveTargetSelect { get; set; }
	}

	protected readonly BattleMgrBase _battleMgr;
	protected readonly OperateMgr _operateMgr;
	protected readonly List<BattleCardBase> _selectedCards = new List<BattleCardBase>();

	protected BattleCardBase _actingCard;
	protected BattleCardBase _actingChoiceCard;
	protected List<BattleCardBase> _choiceCards = new List<BattleCardBase>();

	protected ReceivePlayActionsReflectionBase(BattleMgrBase battleMgr, OperateMgr operateMgr)
	{
		_battleMgr = battleMgr;
		_operateMgr = operateMgr;
	}

	public CompleteChoiceData CompleteChoiceDataIns { get; set; } = new CompleteChoiceData();

	/// <summary>
	/// Whether the actions of this kind come from an evolution (true) or a play.
	/// </summary>
	protected abstract bool IsEvolve { get; }

	/// <summary>
	/// What the acting card does once its targets or choice cards are known.
	/// </summary>
	protected abstract VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer = true);

	public virtual void StartSelect(int actingCardIndex, bool isPlayer = true)
	{
		var actingCard = FindCard(actingCardIndex, isPlayer);
		if (actingCard != null)
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(CreateStartSelectVfx(actingCard, IsEvolve));
		}
	}

	public virtual void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
	{
		var actingCard = FindCard(actingCardIndex, isPlayer);
		if (actingCard != null)
		{
			var skill = GetSelectSkills(actingCard, IsEvolve).FirstOrDefault(s => s.IsChoiceType);
			_battleMgr.VfxMgr.RegisterSequentialVfx(CreateStartChoiceSelectVfx(actingCard, skill, IsEvolve));
		}
	}

	/// <summary>
	/// A target picked, on the acting side (isSelfCard) or the other.
	/// </summary>
	public virtual void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
	{
		var card = FindCard(selectedCardIndex, isSelfCard ? isPlayer : !isPlayer);
		if (card == null)
		{
			return;
		}
		_selectedCards.Add(card);
		_operateMgr.SelectCard(card, isEvolve);
	}

	/// <summary>
	/// The last target picked: the acting card acts on all the targets.
	/// </summary>
	public virtual void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true)
	{
		SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer);
		CompleteBySelection(_actingCard, isPlayer);
	}

	/// <summary>
	/// The card acts on the targets picked in its selection, if it is the one selecting (a decided
	/// action also ends a selection left open, as a replay leaves it); false when it is not.
	/// </summary>
	protected bool CompleteBySelection(BattleCardBase card, bool isPlayer)
	{
		if (_actingCard == null || _actingCard != card)
		{
			return false;
		}
		var choiceIds = CompleteChoiceDataIns.ChoiceIds.Count > 0 ? CompleteChoiceDataIns.ChoiceIds.ToList() : null;
		_battleMgr.VfxMgr.RegisterSequentialVfx(CreateAfterSelectVfx(_actingCard, choiceIds, isPlayer));
		ClearSelection();
		return true;
	}

	public virtual void CancelSelect(bool isPlayer = true)
	{
		_operateMgr.CancelSelect(IsEvolve);
		var view = _battleMgr.GetBattlePlayer(isPlayer).BattleView;
		_battleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(view.ForceStopShowSelect));
		ClearSelection();
	}

	/// <summary>
	/// A choice card picked; the last one completes the choice.
	/// </summary>
	public virtual void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
	{
		CompleteChoiceDataIns.ChoiceIds.Add(selectedChoiceCardId);
		if (isComplete)
		{
			CompleteChoiceCard(CompleteChoiceDataIns.ChoiceIds.ToList(), isEvolve, isPlayer);
		}
	}

	/// <summary>
	/// The choice is made: the card acts with it, unless targets are still to be picked
	/// (isEvolveTargetSelect), which then complete it.
	/// </summary>
	public virtual void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
	{
		CompleteChoiceDataIns = new CompleteChoiceData { ChoiceIds = choiceIdList ?? new List<int>(), IsEvolveTargetSelect = isEvolveTargetSelect };
		if (!isEvolveTargetSelect)
		{
			OverrideChoicecard(isPlayer);
		}
	}

	public virtual void CancelChoiceSelect(bool isPlayer = true)
	{
		_operateMgr.CancelSelect(IsEvolve);
		var view = _battleMgr.GetBattlePlayer(isPlayer).BattleView;
		_battleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(view.ForceStopShowSelect));
		_actingChoiceCard = null;
		_choiceCards.Clear();
		CompleteChoiceDataIns = new CompleteChoiceData();
	}

	/// <summary>
	/// The choice card acts with the choice made.
	/// </summary>
	public virtual void OverrideChoicecard(bool isPlayer)
	{
		if (_actingChoiceCard == null)
		{
			return;
		}
		_battleMgr.VfxMgr.RegisterSequentialVfx(CreateAfterSelectVfx(_actingChoiceCard, CompleteChoiceDataIns.ChoiceIds.ToList(), isPlayer));
		_actingChoiceCard = null;
		_choiceCards.Clear();
		CompleteChoiceDataIns = new CompleteChoiceData();
	}

	/// <summary>
	/// The skills of the card (of its evolution with isEvolve) that make the user pick.
	/// </summary>
	protected List<SkillBase> GetSelectSkills(BattleCardBase card, bool isEvolve = false)
	{
		return card.GetSelectTypeSkill(isEvolve).ToList();
	}

	/// <summary>
	/// The acting card starts its selection: its targets are shown. The targets of a card that
	/// transforms when played (accelerate, crystallize) are those of transformSkill; with isChoice
	/// the choice cards are the targets.
	/// </summary>
	protected VfxBase CreateStartSelectVfx(BattleCardBase actingCard, bool isEvolve, bool isChoice = false, SkillBase transformSkill = null)
	{
		_actingCard = actingCard;
		_selectedCards.Clear();
		_operateMgr.StartSelectCard(actingCard, isEvolve);
		var skill = transformSkill ?? GetSelectSkills(actingCard, isEvolve).FirstOrDefault(s => !s.IsChoiceType);
		if (skill == null)
		{
			return NullVfx.GetInstance();
		}
		var targets = isChoice ? _choiceCards.ToList() : skill.GetSelectableCards(_battleMgr.GetBattlePlayerPair(actingCard.IsPlayer), new SkillConditionCheckerOption()).ToList();
		return actingCard.SelfBattlePlayer.BattleView.StartShowSelect(actingCard, skill, targets, isEvolve);
	}

	/// <summary>
	/// The choice card starts its choice: the cards to choose among are shown.
	/// </summary>
	protected VfxBase CreateStartChoiceSelectVfx(BattleCardBase actingCard, SkillBase choiceSkill, bool isEvolve = false)
	{
		_actingChoiceCard = actingCard;
		CompleteChoiceDataIns = new CompleteChoiceData();
		if (choiceSkill == null)
		{
			_choiceCards = new List<BattleCardBase>();
			return NullVfx.GetInstance();
		}
		_choiceCards = choiceSkill.GetSelectableCards(_battleMgr.GetBattlePlayerPair(actingCard.IsPlayer), new SkillConditionCheckerOption()).ToList();
		return actingCard.SelfBattlePlayer.BattleView.StartShowChoice(actingCard, choiceSkill, _choiceCards, isEvolve);
	}

	private BattleCardBase FindCard(int index, bool isPlayer)
	{
		return NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), index);
	}

	private void ClearSelection()
	{
		_actingCard = null;
		_selectedCards.Clear();
	}
}
