using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A card in a battle: where it is (deck, hand, field, cemetery, banished), its cost, attack and
/// life against its printed values, its skills and the abilities and buffs they gave it. Every
/// change returns the effect that shows it; the numbers change at once.
/// </summary>
public abstract class BattleCardBase : IReadOnlyBattleCardInfo
{
	/// <summary>
	/// What a card is built from.
	/// </summary>
	public class BuildInfo
	{
		public BuildInfo(CardParameter baseParameter, bool isPlayer, int index, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr, GameObject gameObject = null, bool isNullView = true)
		{
			BaseParameter = baseParameter;
			IsPlayer = isPlayer;
			Index = index;
			SelfBattlePlayer = selfBattlePlayer;
			OpponentBattlePlayer = opponentBattlePlayer;
			ResourceMgr = resourceMgr;
			GameObject = gameObject;
			IsNullView = isNullView;
		}

		public CardParameter BaseParameter { get; private set; }

	/// <summary>
	/// Reads the card data of the card's ID again from the card master.
	/// </summary>
	protected void ReloadParameter()
	{
		if (BaseParameter != null)
		{
			BaseParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(BaseParameter.CardId);
		}
	}
		public bool IsPlayer { get; private set; }
		public int Index { get; private set; }
		public BattlePlayerBase SelfBattlePlayer { get; set; }
		public BattlePlayerBase OpponentBattlePlayer { get; set; }
		public IBattleResourceMgr ResourceMgr { get; private set; }
		public GameObject GameObject { get; private set; }
		public bool IsNullView { get; private set; }
	}

	/// <summary>
	/// How a card left play, for the effects and the log.
	/// </summary>
	public class DeathTypeInformation
	{
		public bool WhenDestroy { get; set; }
		public bool BanishDestroy { get; set; }
		public bool BurialRite { get; set; }
		public bool ChantDestroy { get; set; }
		public bool DestroyedByKiller { get; set; }
		public bool MysteriesDestroy { get; set; }
	}

	/// <summary>
	/// A card's attack and life before and after a change, for the effects that show it.
	/// </summary>
	public class ParameterChangeInformation
	{
		public ParameterChangeInformation(BattleCardBase card)
		{
			CurrentAtk = card.Atk;
			MaxAtk = card.MaxAtk;
			BaseAtk = card.BaseAtk;
			CurrentHealth = card.Life;
			MaxHealth = card.MaxLife;
			BaseHealth = card.BaseMaxLife;
		}

		public int CurrentAtk { get; private set; }
		public int MaxAtk { get; private set; }
		public int BaseAtk { get; private set; }
		public int CurrentHealth { get; private set; }
		public int MaxHealth { get; private set; }
		public int BaseHealth { get; private set; }
	}

	/// <summary>
	/// Another way to play a card for another cost (accelerate: cheaper, as a spell; crystallize:
	/// cheaper, as a countdown amulet).
	/// </summary>
	public enum MUTATION_TYPE
	{
		NONE,
		ACCELERATE,
		CRYSTALLIZE,
	}

	/// <summary>
	/// The evolve timings of a skill.
	/// </summary>
	public static class EvolveStartPhaseEnum
	{
		public const uint None = 0;
		public const uint Evolve = 1;
	}

	public enum ZONE
	{
		NONE,
		DECK,
		HAND,
		INPLAY,
		CEMETERY,
		BANISH,
	}

	protected BuildInfo _buildInfo;

	List<BuffInfo> _buffInfoList = new List<BuffInfo>();
	List<int> _robbedCardIdList = new List<int>();
	int _atkModifier;
	int _lifeModifier;
	int _damage;
	int _costModifier;
	int? _fixedCost;
	bool _isOnDraw;
	bool _isOnMove;

	protected BattleCardBase(BuildInfo buildInfo)
	{
		_buildInfo = buildInfo;
		BaseParameter = buildInfo.BaseParameter;
		Index = buildInfo.Index;
		IsPlayer = buildInfo.IsPlayer;
		SkillApplyInformation = new SkillApplyInformation(this);
		DeathTypeInfo = new DeathTypeInformation();
		DamagedCounter = new DamagedCounter();
		CantPlayFilters = new List<CantPlayCardFilterInfo>();
		UseCostList = new List<int>();
		Zone = ZONE.NONE;
		DestroyedTurn = -1;
		FixedUseCost = -1;
		ExecutedFixedUseCostIndex = -1;
		MaxAttackableCount = 1;

		var pair = new BattlePlayerReadOnlyInfoPair(SelfBattlePlayer, OpponentBattlePlayer);
		BattleCardView = CreateView(CreateViewBuildInfo(pair), buildInfo.IsNullView);
		VfxCreator = CreateVfxCreator(IsPlayer, BattleCardView, buildInfo.IsNullView);
		BuildSkills();
	}

	//=========================================================
	// Identity
	//=========================================================

	public CardParameter BaseParameter { get; private set; }

	/// <summary>
	/// Reads the card data of the card's ID again from the card master.
	/// </summary>
	protected void ReloadParameter()
	{
		if (BaseParameter != null)
		{
			BaseParameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(BaseParameter.CardId);
		}
	}
	public int Index { get; private set; }
	public bool IsPlayer { get; private set; }
	public int CardId { get { return BaseParameter != null ? BaseParameter.CardId : 0; } }
	public BattlePlayerBase SelfBattlePlayer { get { return _buildInfo.SelfBattlePlayer; } }
	public BattlePlayerBase OpponentBattlePlayer { get { return _buildInfo.OpponentBattlePlayer; } }
	public IBattleResourceMgr ResourceMgr { get { return _buildInfo.ResourceMgr; } }
	public BattleCardView BattleCardView { get; private set; }
	public ICardVfxCreator VfxCreator { get; private set; }
	public SkillCollectionBase Skills { get; protected set; }
	public SkillCollectionBase EvolutionSkills { get; protected set; }
	public SkillApplyInformation SkillApplyInformation { get; private set; }
	public DeathTypeInformation DeathTypeInfo { get; private set; }
	public DamagedCounter DamagedCounter { get; private set; }
	public List<BuffInfo> BuffInfoList { get { return _buffInfoList; } }
	public List<CantPlayCardFilterInfo> CantPlayFilters { get; private set; }
	public List<int> UseCostList { get; private set; }

	public CardBasePrm.CharaType CharType { get { return BaseParameter != null ? BaseParameter.CharType : CardBasePrm.CharaType.CLASS; } }
	public virtual bool IsUnit { get { return CardBasePrm.IsFollowerCard(CharType); } }
	public virtual bool IsSpell { get { return CardBasePrm.IsSpellCard(CharType); } }
	public virtual bool IsField { get { return CardBasePrm.IsAmuletCard(CharType); } }
	public virtual bool IsChantField { get { return CharType == CardBasePrm.CharaType.CHANT_FIELD; } }
	public virtual bool IsClass { get { return CharType == CardBasePrm.CharaType.CLASS; } }
	public bool IsLegend { get { return BaseParameter != null && BaseParameter.Rarity >= 4; } }
	public virtual CardBasePrm.TribeType Tribe { get { return BaseParameter != null ? BaseParameter.Tribe : CardBasePrm.TribeType.NONE; } }

	/// <summary>
	/// The card itself, for filters that are given cards and card information alike.
	/// </summary>
	public BattleCardBase Card { get { return this; } }

	public string GetName()
	{
		return BaseParameter != null ? BaseParameter.CardName : string.Empty;
	}

	public bool EquelsID(IBattleCardUniqueID other)
	{
		return other != null && other.IsPlayer == IsPlayer && other.Index == Index;
	}

	/// <summary>
	/// A copy of the card on the virtual sides self and opponent (the AI tries its moves on them):
	/// the same card in the same zone with its damage, values, abilities and attacks, and skills of
	/// its own. It shows nothing and raises none of the card's handlers, so what happens to the copy
	/// leaves the card as it is.
	/// </summary>
	public BattleCardBase VirtualClone(BattlePlayerBase self, BattlePlayerBase opponent)
	{
		var clone = (BattleCardBase)MemberwiseClone();
		clone._buildInfo = new BuildInfo(BaseParameter, IsPlayer, Index, self, opponent, ResourceMgr);
		clone._buffInfoList = new List<BuffInfo>(_buffInfoList);
		clone._robbedCardIdList = new List<int>(_robbedCardIdList);
		clone.SkillApplyInformation = new SkillApplyInformation(clone, SkillApplyInformation);
		clone.DeathTypeInfo = new DeathTypeInformation
		{
			WhenDestroy = DeathTypeInfo.WhenDestroy,
			BanishDestroy = DeathTypeInfo.BanishDestroy,
			BurialRite = DeathTypeInfo.BurialRite,
			ChantDestroy = DeathTypeInfo.ChantDestroy,
			DestroyedByKiller = DeathTypeInfo.DestroyedByKiller,
			MysteriesDestroy = DeathTypeInfo.MysteriesDestroy,
		};
		clone.DamagedCounter = DamagedCounter.Clone();
		clone.CantPlayFilters = new List<CantPlayCardFilterInfo>(CantPlayFilters);
		clone.UseCostList = new List<int>(UseCostList);
		clone.BattleCardView = new NullBattleCardView(clone.CreateViewBuildInfo(new BattlePlayerReadOnlyInfoPair(self, opponent)));
		clone.VfxCreator = NullCardVfxCreator.GetInstance();
		clone.ClearHandlers();
		var creator = clone.CreateSkillCreator(self, opponent, ResourceMgr);
		clone.Skills = clone.CreateSkillCollection(Skills.Select(s => creator.Create(s.SkillPrm.buildInfo, clone)).ToList());
		clone.EvolutionSkills = clone.CreateSkillCollection(EvolutionSkills.Select(s => creator.Create(s.SkillPrm.buildInfo, clone)).ToList());
		return clone;
	}

	/// <summary>
	/// Drops the handlers that act when the card is played, leaves play or loses its skills.
	/// </summary>
	protected virtual void ClearHandlers()
	{
		OnPlay = null;
		OnDestroy = null;
		OnBanish = null;
		OnReturnCard = null;
		OnMetamorphose = null;
		OnLoseSkillOneTime = null;
		OnRemoveFromInPlayAfterOneTime = null;
	}

	//=========================================================
	// Zone
	//=========================================================

	public ZONE Zone { get; private set; }
	public bool IsInDeck { get { return Zone == ZONE.DECK; } }
	public bool IsInHand { get { return Zone == ZONE.HAND; } }
	public bool IsInplay { get { return Zone == ZONE.INPLAY; } }
	public bool IsInCemetery { get { return Zone == ZONE.CEMETERY; } }
	public bool IsBanished { get { return Zone == ZONE.BANISH; } }
	public bool IsDead { get { return Zone == ZONE.CEMETERY || Zone == ZONE.BANISH || (IsInplay && HasLife && Life <= 0); } }
	public int DestroyedTurn { get; private set; }
	public bool IsDestroySelfTurn { get; private set; }
	public bool IsDestroyedBySkill { get; private set; }
	public bool IsExecutedEarthRite { get; set; }

	/// <summary>
	/// Whether attack and life count for this card (followers and leaders).
	/// </summary>
	public bool HasLife { get { return IsUnit || IsClass; } }

	/// <summary>
	/// Moves the card to another zone; a card entering play is summoned this turn, a card leaving it
	/// loses its damage and the values its skills gave it.
	/// </summary>
	public void SetZone(ZONE zone)
	{
		var before = Zone;
		Zone = zone;
		if (zone == ZONE.INPLAY && before != ZONE.INPLAY)
		{
			IsFirstTurn = true;
			SummonedTurn = SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr.CurrentTurn : 0;
			AttackedCount = 0;
		}
		if (before == ZONE.INPLAY && zone != ZONE.INPLAY)
		{
			if (zone == ZONE.CEMETERY || zone == ZONE.BANISH)
			{
				DestroyedTurn = SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr.CurrentTurn : 0;
				IsDestroySelfTurn = SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn;
			}
			if (zone == ZONE.HAND || zone == ZONE.DECK)
			{
				ResetParameter();
			}
		}
	}

	public void FlagCardAsDestroyedBySkill()
	{
		IsDestroyedBySkill = true;
	}

	public void FlagCardAsDestroyedByKiller()
	{
		DeathTypeInfo.DestroyedByKiller = true;
	}

	//=========================================================
	// Cost, attack and life
	//=========================================================

	public int BaseCost { get { return BaseParameter != null ? BaseParameter.Cost : 0; } }
	public int Cost { get { return _fixedCost.HasValue ? _fixedCost.Value : Math.Max(0, BaseCost + _costModifier); } }
	public virtual int BaseAtk { get { return IsEvolution ? BaseParameter.EvoAtk : BaseParameter.Atk; } }
	public virtual int BaseMaxLife { get { return IsEvolution ? BaseParameter.EvoLife : BaseParameter.Life; } }
	public int Atk { get { return Math.Max(0, BaseAtk + _atkModifier); } }
	public int MaxAtk { get { return Math.Max(BaseAtk, Atk); } }
	public virtual int MaxLife { get { return Math.Max(0, BaseMaxLife + _lifeModifier); } }
	public virtual int Life { get { return MaxLife - _damage; } }
	public bool IsEvolution { get; private set; }

	/// <summary>
	/// How much less damage the card takes each time.
	/// </summary>
	public int DamageCut { get; set; }

	/// <summary>
	/// Changes the cost in hand by the given amount (negative is cheaper).
	/// </summary>
	public VfxBase AddCost(int amount)
	{
		_costModifier += amount;
		return CalcHandCost(false).Vfx;
	}

	public VfxBase SetCost(int? cost)
	{
		_fixedCost = cost;
		return CalcHandCost(false).Vfx;
	}

	/// <summary>
	/// The cost as it is now, and the effect that shows it on the hand card.
	/// </summary>
	public VfxWith<int> CalcHandCost(bool isArrowEffect = false)
	{
		VfxBase vfx = NullVfx.GetInstance();
		if (IsInHand && BattleCardView != null)
		{
			vfx = InstantVfx.Create(() => BattleCardView.UpdateCost(Cost));
		}
		return new VfxWith<int>(vfx, Cost);
	}

	/// <summary>
	/// Raises (or lowers) attack and life; a raise of life also heals by it.
	/// </summary>
	public VfxBase AddParameter(int atk, int life)
	{
		var before = new ParameterChangeInformation(this);
		_atkModifier += atk;
		_lifeModifier += life;
		if (_damage > MaxLife)
		{
			_damage = MaxLife;
		}
		var after = new ParameterChangeInformation(this);
		bool isDebuff = atk < 0 || life < 0;
		if (IsInHand)
		{
			return VfxCreator.CreateBuffStartInHand(after, true, isDebuff);
		}
		return isDebuff ? VfxCreator.CreateDebuffStart(after) : VfxCreator.CreateBuffStart(after);
	}

	/// <summary>
	/// Sets attack and life to given values (a negative value keeps that one).
	/// </summary>
	public VfxBase SetParameter(int atk, int life)
	{
		if (atk >= 0)
		{
			_atkModifier = atk - BaseAtk;
		}
		if (life >= 0)
		{
			_lifeModifier = life - BaseMaxLife;
			_damage = 0;
		}
		return VfxCreator.CreateParameterChange(new ParameterChangeInformation(this), IsDead);
	}

	/// <summary>
	/// Takes damage; life may fall to 0 or below, and the card is then destroyed by its owner.
	/// Returns how much damage was taken.
	/// </summary>
	public VfxWith<int> Damage(int damage, bool isSkillDamage, bool isReflected = false)
	{
		damage = CalculateFinalDamageAmount(damage, !isSkillDamage, isSkillDamage);
		if (damage <= 0 || !HasLife)
		{
			return new VfxWith<int>(NullVfx.GetInstance(), 0);
		}
		_damage += damage;
		DamagedCounter.Count(SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn);
		SkillApplyInformation.RecordDamage(SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr.CurrentTurn : 0, damage);
		var vfx = VfxCreator.CreateDamage(damage, Life, MaxLife, BaseMaxLife, isReflected, isSkillDamage);
		OnDamaged(damage);
		return new VfxWith<int>(vfx, damage);
	}

	/// <summary>
	/// Sets the damage the card has taken (a prepared board state), within its max life.
	/// </summary>
	protected void SetDamage(int damage)
	{
		_damage = Math.Max(0, Math.Min(damage, MaxLife));
	}

	/// <summary>
	/// Called after the card took damage (its life is already lowered).
	/// </summary>
	protected virtual void OnDamaged(int damage)
	{
	}

	/// <summary>
	/// Heals up to the card's max life. Returns how much was healed.
	/// </summary>
	public VfxWith<int> Heal(int amount)
	{
		int healed = Math.Max(0, Math.Min(amount, _damage));
		_damage -= healed;
		if (healed > 0)
		{
			SkillApplyInformation.RecordHeal(SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr.CurrentTurn : 0, healed);
		}
		var vfx = healed > 0 ? VfxCreator.CreateHealing(healed, Life, MaxLife, BaseMaxLife) : NullVfx.GetInstance();
		return new VfxWith<int>(vfx, healed);
	}

	/// <summary>
	/// Back to the printed card: no damage, no modifiers, not evolved.
	/// </summary>
	public void ResetParameter()
	{
		_atkModifier = 0;
		_lifeModifier = 0;
		_damage = 0;
		_costModifier = 0;
		_fixedCost = null;
		IsEvolution = false;
		MaxAttackableCount = 1;
		_buffInfoList.Clear();
	}

	//=========================================================
	// Attack
	//=========================================================

	public int SummonedTurn { get; private set; }
	public int AttackedCount { get; private set; }
	public int MaxAttackableCount { get; private set; }
	public bool IsFirstTurn { get; private set; }
	public bool IsSummonDrunkenness { get { return IsFirstTurn && !SkillApplyInformation.IsRush && !SkillApplyInformation.IsQuick; } }
	public bool IsCantAttackClass { get { return IsFirstTurn && !SkillApplyInformation.IsQuick; } }
	public bool IsSelfTurn { get { return SelfBattlePlayer != null && SelfBattlePlayer.IsSelfTurn; } }

	/// <summary>
	/// The attacks left this turn.
	/// </summary>
	public int AttackableCount
	{
		get
		{
			int max = SkillApplyInformation.GivenAttackCount > 0 ? SkillApplyInformation.GivenAttackCount : MaxAttackableCount;
			return Math.Max(0, max - AttackedCount);
		}
	}

	/// <summary>
	/// Whether the card may attack now: a follower in play on its owner's turn, with attacks left,
	/// not summoned this turn unless it has rush or storm (quick), with attack above 0.
	/// </summary>
	public bool Attackable
	{
		get
		{
			return IsUnit && IsInplay && IsSelfTurn && AttackableCount > 0 && (!IsFirstTurn || SkillApplyInformation.IsRush || SkillApplyInformation.IsQuick);
		}
	}

	public bool AreCanAttackConditionsFulfilled { get { return Attackable && AllTrue(OnCheckCanAttack); } }
	public bool AreCanBeAttackedConditionsFulfilled { get { return AllTrue(OnCheckCanBeAttacked); } }
	public bool AreCanBeSelectedConditionsFulfilled { get { return AllTrue(OnCheckCanBeSelected); } }
	public bool AreCanEvolveConditionsFulfilled { get { return AllTrue(OnCheckCanEvolve); } }
	public bool AreCanShowDetailConditionsFulfilled { get { return AllTrue(OnCheckCanShowDetail); } }
	public bool AreCanPlayConditionsFulfilled { get { return AllTrue(OnCheckCanPlay); } }

	/// <summary>
	/// Whether this card cannot be chosen as the target of attackCard's attack (ambush, or a card that
	/// cannot be attacked).
	/// </summary>
	public bool CantBeFocusedAttack(BattleCardBase attackCard)
	{
		return SkillApplyInformation.IsSneak || SkillApplyInformation.IsNotBeAttacked || !AreCanBeAttackedConditionsFulfilled;
	}

	public void CountAttack()
	{
		AttackedCount++;
		SkillApplyInformation.ForceDepriveAbility("sneak");
	}

	public VfxBase RecoveryAttackCount()
	{
		AttackedCount = 0;
		return CreateIconUpdateVfx();
	}

	public void ClampAttackCount()
	{
		MaxAttackableCount = Math.Max(1, MaxAttackableCount);
	}

	/// <summary>
	/// A new turn of the owner: the card may attack again.
	/// </summary>
	public virtual void OnSelfTurnStart()
	{
		AttackedCount = 0;
		if (IsInplay && SummonedTurn != SelfBattlePlayer.BattleMgr.CurrentTurn)
		{
			IsFirstTurn = false;
		}
	}

	//=========================================================
	// Evolve
	//=========================================================

	public virtual bool CanEvolve
	{
		get { return IsUnit && IsInplay && !IsEvolution && AreCanEvolveConditionsFulfilled; }
	}

	/// <summary>
	/// Evolves the card: attack and life become the evolved values (keeping buffs and damage), and
	/// a card summoned this turn may attack followers (as with rush).
	/// </summary>
	public virtual VfxBase Evolve()
	{
		if (IsEvolution)
		{
			return NullVfx.GetInstance();
		}
		IsEvolution = true;
		return VfxCreator.CreateParameterChange(new ParameterChangeInformation(this), false, true);
	}

	//=========================================================
	// Spell charge and countdown
	//=========================================================

	public virtual bool HasSpellCharge { get { return Skills != null && Skills.Any(s => s is Skill_spell_charge); } }
	public int SpellChargeCount { get; private set; }
	public int ChantCount { get; set; }

	public VfxBase AddSpellCharge(int count)
	{
		if (!HasSpellCharge)
		{
			return NullVfx.GetInstance();
		}
		SpellChargeCount += count;
		return CalcHandCost(false).Vfx;
	}

	//=========================================================
	// Skills and buffs
	//=========================================================

	public bool HasAnySkill { get { return Skills != null && Skills.Any(); } }
	public bool HasSkillWhenDestroy { get { return Skills != null && Skills.Any(s => s.OnWhenDestroyStart != 0); } }
	public bool HasWhenAttack { get { return Skills != null && Skills.Any(s => s.OnBeforeAttackStart != 0 || s.OnAfterAttackStart != 0); } }
	public bool HasSkillDestroyWhiteRitual { get { return Skills != null && Skills.Any(s => s.OnWhenDestroyStart != 0 && s.IsBurialRite); } }

	public IEnumerable<int> GetRobbedCardIdList { get { return _robbedCardIdList.ToList(); } }

	/// <summary>
	/// Builds the card's skills from its card data.
	/// </summary>
	protected virtual void BuildSkills()
	{
		var creator = CreateSkillCreator(SelfBattlePlayer, OpponentBattlePlayer, ResourceMgr);
		Skills = CreateSkillCollection(creator.CreateAll(false));
		EvolutionSkills = CreateSkillCollection(creator.CreateAll(true));
	}

	protected virtual SkillCollectionBase CreateSkillCollection(IEnumerable<SkillBase> skills)
	{
		var collection = new SkillCollectionBase(this);
		collection.AddRange(skills);
		return collection;
	}

	public virtual SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlPlayer, BattlePlayerBase opponentBattlePlayer, IBattleResourceMgr resourceMgr)
	{
		return new SkillCreator(this, selfBattlPlayer, opponentBattlePlayer, resourceMgr);
	}

	/// <summary>
	/// The skills that make the user pick targets, evolution skills if isEvolve.
	/// </summary>
	public IEnumerable<SkillBase> GetSelectTypeSkill(bool isEvolve)
	{
		var skills = isEvolve ? EvolutionSkills : Skills;
		return skills.Where(s => s.IsUserSelectType || s.IsChoiceType).ToList();
	}

	/// <summary>
	/// One skill for each distinct selection (same target text and count), in order.
	/// </summary>
	public List<SkillBase> GetSelectSkillsNoDuplication(List<SkillBase> skills)
	{
		var result = new List<SkillBase>();
		foreach (var skill in skills)
		{
			if (!result.Any(s => s.SkillPrm.buildInfo.Target == skill.SkillPrm.buildInfo.Target && s.GetSkillSelectCount() == skill.GetSkillSelectCount()))
			{
				result.Add(skill);
			}
		}
		return result;
	}

	public void AddBuffInfo(BuffInfo buffInfo)
	{
		if (buffInfo != null)
		{
			_buffInfoList.Add(buffInfo);
		}
	}

	public void RemoveBuffInfo(BuffInfo buffInfo)
	{
		_buffInfoList.Remove(buffInfo);
	}

	public void RemoveBuffInfo(Func<BuffInfo, bool> match)
	{
		_buffInfoList.RemoveAll(b => match(b));
	}

	/// <summary>
	/// Takes the skills of one ability (for example "last_word") from target; with isRemain the
	/// target keeps them too. The robbed card's ID is remembered.
	/// </summary>
	public VfxBase RobSkill(BattleCardBase target, string abilityKeyword, bool isRemain)
	{
		var robbed = target.Skills.Where(s => s.SkillPrm.buildInfo.Timing == abilityKeyword).ToList();
		if (robbed.Count == 0)
		{
			return NullVfx.GetInstance();
		}
		var creator = CreateSkillCreator(SelfBattlePlayer, OpponentBattlePlayer, ResourceMgr);
		foreach (var skill in robbed)
		{
			Skills.Add(creator.Create(skill.SkillPrm.buildInfo, this, false));
			if (!isRemain)
			{
				target.Skills.Remove(skill);
			}
		}
		_robbedCardIdList.Add(target.BaseParameter.BaseCardId);
		return CreateIconUpdateVfx();
	}

	/// <summary>
	/// The card loses every skill it has: each lasting effect it gave ends, and each ability given to
	/// it by a one-time skill is taken away.
	/// </summary>
	public VfxBase LoseSkills()
	{
		var result = ParallelVfxPlayer.Create();
		result.Register(SkillApplyInformation.AllSkillEffectStop(true));
		if (OnLoseSkillOneTime != null)
		{
			foreach (Func<SkillBase, VfxBase> handler in OnLoseSkillOneTime.GetInvocationList())
			{
				result.Register(handler(null));
			}
			OnLoseSkillOneTime = null;
		}
		Skills.Clear();
		return result;
	}

	public string SkillDescription(bool longVersion = false, bool isBuffText = false)
	{
		return BaseParameter != null ? BaseParameter.SkillDescription : string.Empty;
	}

	public string EvoSkillDescription(bool longVersion = false, bool isBuffText = false)
	{
		return BaseParameter != null ? BaseParameter.EvoSkillDescription : string.Empty;
	}

	public string GetCardSkillDescription(bool longVersion, BattlePlayerReadOnlyInfoPair playerInfoPair)
	{
		return IsEvolution ? EvoSkillDescription(longVersion) : SkillDescription(longVersion);
	}

	//=========================================================
	// Alternative costs
	//=========================================================

	/// <summary>
	/// The cost of the card's fixed-use (enhance) option, -1 when it has none.
	/// </summary>
	public int FixedUseCost { get; set; }
	public int ExecutedFixedUseCostIndex { get; set; }

	public bool CheckConditionFixedUseCost(bool isPrePlay)
	{
		return SelfBattlePlayer != null && CalcFixedUseCost(SelfBattlePlayer.Pp, isPrePlay) >= 0;
	}

	/// <summary>
	/// Adds an enhance cost of the card (UseCostList stays in rising order).
	/// </summary>
	public void AddFixedUseCost(int cost)
	{
		if (cost < 0 || UseCostList.Contains(cost))
		{
			return;
		}
		UseCostList.Add(cost);
		UseCostList.Sort();
		FixedUseCost = cost;
	}

	/// <summary>
	/// The highest enhance cost that the play points pay for, or -1 when none is reached (then the
	/// card is played for its cost).
	/// </summary>
	public int CalcFixedUseCost(int pp, bool isPrePlay)
	{
		int result = -1;
		foreach (var cost in UseCostList)
		{
			if (cost <= pp && cost > result)
			{
				result = cost;
			}
		}
		return result;
	}

	/// <summary>
	/// The play points the card was played for (its enhance cost when one was used), or its cost
	/// when it was not played.
	/// </summary>
	public int PlayedCost { get; set; } = -1;

	public int GetPlayedCost()
	{
		return PlayedCost >= 0 ? PlayedCost : Cost;
	}

	/// <summary>
	/// The accelerate or crystallize skill with which the card is played in its other form, or
	/// null when it has none.
	/// </summary>
	public SkillBase GetAccelerateOrCrystallizeTransformSkill()
	{
		if (Skills == null)
		{
			return null;
		}
		return Skills.FirstOrDefault(s => s.SkillPrm.buildInfo.Name == "accelerate" || s.SkillPrm.buildInfo.Name == "crystallize");
	}

	public MUTATION_TYPE GetTypeAccelerateOrCrystallize()
	{
		if (Skills == null)
		{
			return MUTATION_TYPE.NONE;
		}
		if (Skills.Any(s => s.SkillPrm.buildInfo.Name == "accelerate"))
		{
			return MUTATION_TYPE.ACCELERATE;
		}
		if (Skills.Any(s => s.SkillPrm.buildInfo.Name == "crystallize"))
		{
			return MUTATION_TYPE.CRYSTALLIZE;
		}
		return MUTATION_TYPE.NONE;
	}

	/// <summary>
	/// Whether the card would be played in its other form with this many play points: it cannot pay
	/// its own cost but can pay the other one.
	/// </summary>
	public bool IsMutationPlayPp(int pp)
	{
		return GetTypeAccelerateOrCrystallize() != MUTATION_TYPE.NONE && pp < Cost && FixedUseCost >= 0 && pp >= FixedUseCost;
	}

	/// <summary>
	/// Whether the card in hand can be played now.
	/// </summary>
	public bool Movable(bool isSelfTurnCheck)
	{
		if (!IsInHand || SelfBattlePlayer == null)
		{
			return false;
		}
		if (isSelfTurnCheck && !SelfBattlePlayer.IsSelfTurn)
		{
			return false;
		}
		if (SelfBattlePlayer.Class != null && SelfBattlePlayer.Class.SkillApplyInformation.IsCantPlay(this))
		{
			return false;
		}
		if (!AreCanPlayConditionsFulfilled)
		{
			return false;
		}
		if (!IsSpell && SelfBattlePlayer.InPlayCards.Count() >= BattlePlayerBase.MAX_INPLAY_COUNT)
		{
			return false;
		}
		return Cost <= SelfBattlePlayer.Pp || CheckConditionFixedUseCost(true);
	}

	//=========================================================
	// Events
	//=========================================================

	public event Func<bool> OnCheckCanPlay;
	public event Func<bool> OnCheckCanAttack;
	public event Func<bool> OnCheckCanBeAttacked;
	public event Func<bool> OnCheckCanBeSelected;
	public event Func<bool> OnCheckCanEvolve;
	public event Func<bool> OnCheckCanShowDetail;
	public event Func<VfxBase> OnPlay;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnDestroy;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnBanish;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnReturnCard;
	public event Func<BattleCardBase, SkillProcessor, VfxBase> OnMetamorphose;
	public event Func<SkillBase, VfxBase> OnLoseSkillOneTime;
	public event Func<VfxBase> OnRemoveFromInPlayAfterOneTime;

	static bool AllTrue(Func<bool> checks)
	{
		return checks == null || checks.GetInvocationList().All(c => ((Func<bool>)c)());
	}

	static VfxBase RaiseAll(Delegate handlers, Func<Delegate, VfxBase> invoke)
	{
		if (handlers == null)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		foreach (var handler in handlers.GetInvocationList())
		{
			result.Register(invoke(handler));
		}
		return result;
	}

	public VfxBase RaiseOnPlay()
	{
		return RaiseAll(OnPlay, h => ((Func<VfxBase>)h)());
	}

	public VfxBase RaiseOnDestroy(SkillProcessor skillProcessor)
	{
		return RaiseAll(OnDestroy, h => ((Func<BattleCardBase, SkillProcessor, VfxBase>)h)(this, skillProcessor));
	}

	public VfxBase RaiseOnBanish(SkillProcessor skillProcessor)
	{
		return RaiseAll(OnBanish, h => ((Func<BattleCardBase, SkillProcessor, VfxBase>)h)(this, skillProcessor));
	}

	public VfxBase RaiseOnReturnCard(SkillProcessor skillProcessor)
	{
		return RaiseAll(OnReturnCard, h => ((Func<BattleCardBase, SkillProcessor, VfxBase>)h)(this, skillProcessor));
	}

	public VfxBase RaiseOnMetamorphose(SkillProcessor skillProcessor)
	{
		return RaiseAll(OnMetamorphose, h => ((Func<BattleCardBase, SkillProcessor, VfxBase>)h)(this, skillProcessor));
	}

	/// <summary>
	/// The card left play: the one-time handlers run once and are dropped.
	/// </summary>
	public VfxBase RaiseOnRemoveFromInPlay()
	{
		var vfx = RaiseAll(OnRemoveFromInPlayAfterOneTime, h => ((Func<VfxBase>)h)());
		OnRemoveFromInPlayAfterOneTime = null;
		OnLoseSkillOneTime = null;
		return vfx;
	}

	//=========================================================
	// View
	//=========================================================

	public bool IsOnDraw { get { return _isOnDraw; } }
	public bool IsOnMove { get { return _isOnMove; } }
	public BattleCardBase LastDrawOpenCard { get { return SelfBattlePlayer != null ? SelfBattlePlayer.LastDrawOpenCard : null; } }

	public void SetOnDraw(bool isOnDraw)
	{
		_isOnDraw = isOnDraw;
	}

	public void SetOnMove(bool isOnMove)
	{
		_isOnMove = isOnMove;
	}

	protected virtual BattleCardView.BuildInfo CreateViewBuildInfo(BattlePlayerReadOnlyInfoPair playerInfoPair)
	{
		var battleMgr = SelfBattlePlayer != null ? SelfBattlePlayer.BattleMgr : null;
		return new BattleCardView.BuildInfo(this, playerInfoPair, _buildInfo.GameObject,
			battleMgr != null ? battleMgr._battleCamera : null,
			battleMgr != null ? battleMgr._backGround : null,
			ResourceMgr,
			() => AreCanShowDetailConditionsFulfilled,
			() => Movable(true),
			() => IsOnMove,
			() => CheckConditionFixedUseCost(false),
			() => IsInHand && IsPlayer,
			() => Attackable,
			() => IsCantAttackClass,
			() => HandCardFrameEffectType.NONE);
	}

	protected virtual BattleCardView CreateView(BattleCardView.BuildInfo buildInfo, bool isNullView)
	{
		return new NullBattleCardView(buildInfo);
	}

	protected virtual ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView)
	{
		return NullCardVfxCreator.GetInstance();
	}

	/// <summary>
	/// Refreshes the ability icons of the card.
	/// </summary>
	public VfxBase CreateIconUpdateVfx()
	{
		return NullVfx.GetInstance();
	}

	/// <summary>
	/// After a recovery the view of a card in play (at the given place) or in hand is made again.
	/// </summary>
	public VfxBase RecoveryInPlay(int index)
	{
		return BattleCardView != null ? BattleCardView.RecoveryInPlay() : NullVfx.GetInstance();
	}

	public VfxBase RecoveryInHand()
	{
		return BattleCardView != null ? BattleCardView.RecoveryInHand() : NullVfx.GetInstance();
	}

	/// <summary>
	/// The damage the card would take from an amount, after its shield and damage cut.
	/// </summary>
	public int CalculateFinalDamageAmount(int damage, bool isAttack, bool isSkill)
	{
		if (SkillApplyInformation.IsShield)
		{
			return 0;
		}
		return Math.Max(0, damage - DamageCut);
	}

	public VfxBase LoadResource()
	{
		return BattleCardView != null ? BattleCardView.LoadResource() : NullVfx.GetInstance();
	}

	public VfxBase Draw(Vector3 pos)
	{
		return VfxCreator.CreateDraw(pos, IsLegend);
	}

	public VfxBase Moving(Vector3 pos)
	{
		return VfxCreator.CreateMoving(pos);
	}

	public VfxBase CreateMaskCardInPlayVfx()
	{
		return VfxCreator.CreateMaskCardInPlay();
	}

	/// <summary>
	/// The card is discarded from the hand (it goes to the cemetery).
	/// </summary>
	public VfxBase DestroyInHand(SkillProcessor skillProcessor = null)
	{
		if (!IsInHand || SelfBattlePlayer == null)
		{
			return NullVfx.GetInstance();
		}
		return SelfBattlePlayer.CardManagement(this, skillProcessor ?? new SkillProcessor(), BattlePlayerBase.CARD_MANAGEMENT.DISCARD, false);
	}

	/// <summary>
	/// The card leaves play without going anywhere (its effects end).
	/// </summary>
	public VfxBase RemoveFromInPlay()
	{
		var result = SequentialVfxPlayer.Create();
		result.Register(SkillApplyInformation.AllSkillEffectStop(false));
		result.Register(RaiseOnRemoveFromInPlay());
		return result;
	}
}
