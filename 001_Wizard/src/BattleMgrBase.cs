using Wizard.Battle.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Battle.EnemyAI.Options;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Phase;
using Wizard.Battle.Resource;
using Wizard.Battle.Status;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

/// <summary>
/// Runs one battle: the two sides, the phases (loading, opening, mulligan, main, result) and the
/// turn order, and decides the end: a side whose leader's life reaches 0, or whose deck runs out
/// when it must draw, loses. The manager in use is the one created last (GetIns).
/// </summary>
public abstract class BattleMgrBase
{
	public enum BATTLE_RESULT_TYPE
	{
		NONE,
		WIN,
		LOSE,
		DRAW,
		CONSISTENCY,
	}

	public enum FINISH_TYPE
	{
		NORMAL,
		RETIRE,
		DECK_OUT,
		SPECIAL_WIN,
		TIME_OUT,
		DISCONNECT,
	}

	/// <summary>
	/// The holder objects of the dummy deck cards of one side.
	/// </summary>
	public class CardParameterListInfo
	{
		public CardParameterListInfo()
		{
			HolderCards = new List<GameObject>();
		}

		public IList<GameObject> HolderCards { get; private set; }
	}

	public const int DEFAULT_DECK_COUNT = 40;
	public const int FIRST_HAND_COUNT = 3;

	static BattleMgrBase _instance;

	readonly System.Random _random;
	readonly CardParameterListInfo _playerCardParameterListInfo = new CardParameterListInfo();
	readonly CardParameterListInfo _enemyCardParameterListInfo = new CardParameterListInfo();
	IPhase _currentPhase;
	int _nextCardIndex;

	protected BattleMgrBase(IBattleMgrContentsCreator contentsCreator)
	{
		_instance = this;
		ContentsCreator = contentsCreator;
		_random = new System.Random(contentsCreator != null ? contentsCreator.RandomSeed : 0);
		BattleResourceMgr = contentsCreator != null ? contentsCreator.CreateResourceMgr() : null;
		VfxMgr = contentsCreator != null ? contentsCreator.CreateVfxMgr() : new VfxMgr();
		BattlePlayer = new BattlePlayer(this);
		BattleEnemy = new BattleEnemy(this);
		BattlePlayer.Setup(BattleEnemy);
		BattleEnemy.Setup(BattlePlayer);
		OperateMgr = new OperateMgr(this);
		PhaseCreator = contentsCreator != null ? contentsCreator.CreatePhaseCreator(this) : null;
		CurrentTurn = 0;
		IsFirst = true;
		SetupEvent();
	}

	public static BattleMgrBase GetIns()
	{
		return _instance;
	}

	//=========================================================
	// Modes
	//=========================================================

	/// <summary>
	/// True while the AI forecasts moves: no log, no effects.
	/// </summary>
	public static bool IsForecast { get; set; }
	public static bool IsTutorial { get; set; }
	public static bool IsRandomDraw { get; set; } = true;
	public static bool UseCustomMouse { get; set; }

	public IBattleMgrContentsCreator ContentsCreator { get; private set; }
	public IPhaseCreator PhaseCreator { get; protected set; }
	public VfxMgr VfxMgr { get; private set; }
	public IBattleResourceMgr BattleResourceMgr { get; private set; }
	public OperateMgr OperateMgr { get; private set; }
	public TouchControl TouchControl { get; protected set; }
	public BattlePlayer BattlePlayer { get; private set; }
	public BattleEnemy BattleEnemy { get; private set; }
	public IMulliganMgr MulliganMgr { get; set; }
	public IEnemyAI EnemyAI { get; protected set; }
	public Prediction Prediction { get; set; }
	public PracticeAISettingList PracticeAISettingList { get; set; }

	public bool IsRecovery { get; set; }
	public bool IsVirtualBattle { get; set; }
	public bool IsFirst { get; set; }
	public bool IsStopOperate { get; set; }
	public bool IsPause { get; private set; }
	public bool HasFocus { get { return !IsPause; } }
	public int CurrentTurn { get; private set; }
	public int DamageCount { get; set; }
	public int isStorySuccessful;
	public BATTLE_RESULT_TYPE BattleResult { get; private set; }
	public FINISH_TYPE FinishType { get; private set; }

	protected virtual bool IsStoryTutorial { get { return false; } }
	protected virtual bool DisableCustomMouse { get { return false; } }

	public virtual bool IsBattleEnd { get { return BattleResult != BATTLE_RESULT_TYPE.NONE; } }

	//=========================================================
	// Scene objects, set by the battle scene as it loads
	//=========================================================

	public SBattleLoad SBattleLoad { get; set; }
	public BattleCamera _battleCamera;
	public BackGroundBase _backGround;
	public BattleCamera Camera { get { return _battleCamera; } }
	public BackGroundBase BackGround { get { return _backGround; } }
	public GameObject BtlContainer;
	public GameObject BtlUIContainer;
	public GameObject Battle3DContainer;
	public GameObject CutInContainer;
	public GameObject CardHolder;
	public GameObject ECardHolder;
	public GameObject ChoiceCardHolder;
	public GameObject PCardPlace;
	public GameObject MenuButtonObject;
	public GameObject AlertDialogue;
	public UILabel AlertDialogueLabel;
	public UITweener SubUIOverLayBG;
	public ArrowControl ArrowControl;
	public BattleStartControl BattleStartControl;
	public BattleResultNewControl BattleResultControl;
	public BattleUIContainer BattleUIContainer;
	public PanelMgr PanelMgr;
	public DetailMgr DetailMgr;
	public SideLogControl PSideLogControl;
	public SideLogControl ESideLogControl;
	public SideLogControl ESelectSkillSideLogControl;

	public CardParameterListInfo GetCardParameterListInfo(bool isPlayer)
	{
		return isPlayer ? _playerCardParameterListInfo : _enemyCardParameterListInfo;
	}

	public BattleControl GetBattleControl()
	{
		return GameMgr.GetIns().GetBattleCtrl();
	}

	//=========================================================
	// Events
	//=========================================================

	public event Action<bool> OnStartOpening;
	public event Action OnSubmitMulligan;
	public event Action OnWin;

	//=========================================================
	// Sides
	//=========================================================

	public BattlePlayerBase GetBattlePlayer(bool isPlayer)
	{
		return isPlayer ? (BattlePlayerBase)BattlePlayer : BattleEnemy;
	}

	public BattlePlayerPair GetBattlePlayerPair(bool isPlayer)
	{
		return isPlayer ? new BattlePlayerPair(BattlePlayer, BattleEnemy) : new BattlePlayerPair(BattleEnemy, BattlePlayer);
	}

	public BattlePlayerReadOnlyInfoPair GetBattlePlayerInfoPair(bool isPlayer)
	{
		return GetBattlePlayerPair(isPlayer);
	}

	public virtual int GetMaxDeckCount(bool isSelf)
	{
		return DEFAULT_DECK_COUNT;
	}

	/// <summary>
	/// A number from 0 to range - 1 of the battle's seeded sequence, so both players of a network
	/// battle and a recovery get the same results.
	/// </summary>
	public int StableRandom(int range)
	{
		return range <= 0 ? 0 : _random.Next(range);
	}

	//=========================================================
	// Cards
	//=========================================================

	/// <summary>
	/// Makes a card of the given card data for a side: a follower, amulet, spell or leader.
	/// </summary>
	public BattleCardBase CreateBattleCard(CardParameter cardParameter, bool isPlayer, int index = -1, GameObject gameObject = null)
	{
		if (index < 0)
		{
			index = _nextCardIndex++;
		}
		var self = GetBattlePlayer(isPlayer);
		var buildInfo = new BattleCardBase.BuildInfo(cardParameter, isPlayer, index, self, self.Opponent, BattleResourceMgr, gameObject, gameObject == null);
		BattleCardBase card;
		if (CardBasePrm.IsSpellCard(cardParameter.CharType))
		{
			card = new SpellBattleCard(buildInfo);
		}
		else if (CardBasePrm.IsAmuletCard(cardParameter.CharType))
		{
			card = new FieldBattleCard(buildInfo);
		}
		else
		{
			card = new UnitBattleCard(buildInfo);
		}
		SetupCardEvent(card);
		return card;
	}

	/// <summary>
	/// A card of the given ID for a side, made to stand for a card that changed into it (for the
	/// log and the details); it is not put into any zone.
	/// </summary>
	public virtual BattleCardBase CreateTransformCardRegisterVfx(BattleCardBase card, int cardId, bool isPlayer, GameObject gameObject = null)
	{
		return CreateBattleCard(CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId), isPlayer, -1, gameObject);
	}

	public VfxWith<BattleCardBase> CreateBattleCardWithGameObject(CardCreateInfo createInfo, IndexInfo indexInfo)
	{
		var parameter = CardMaster.GetInstanceForBattle().GetCardParameterFromId(createInfo.CardId);
		var card = CreateBattleCard(parameter, createInfo.IsPlayer, indexInfo.Index);
		return new VfxWith<BattleCardBase>(card.LoadResource(), card);
	}

	/// <summary>
	/// Makes the leader of a side.
	/// </summary>
	public ClassBattleCardBase CreateClassCard(bool isPlayer, int charaId, int life = ClassBattleCardBase.DEFAULT_LIFE)
	{
		var self = GetBattlePlayer(isPlayer);
		var buildInfo = new BattleCardBase.BuildInfo(null, isPlayer, _nextCardIndex++, self, self.Opponent, BattleResourceMgr);
		var classCard = new ClassBattleCardBase(buildInfo, charaId, life);
		self.Class = classCard;
		SetupCardEvent(classCard);
		return classCard;
	}

	/// <summary>
	/// Puts the cards into a side's deck in the given order (the first is drawn first).
	/// </summary>
	public void SetupDeck(bool isPlayer, IEnumerable<CardParameter> cards)
	{
		var player = GetBattlePlayer(isPlayer);
		player.MoveToDeck(cards.Select(c => CreateBattleCard(c, isPlayer)).ToList());
	}

	//=========================================================
	// Setup hooks
	//=========================================================

	protected virtual void SetupEvent()
	{
	}

	public virtual void SetupBattlePlayersEvent()
	{
	}

	public virtual void SetupCardEvent(BattleCardBase card)
	{
	}

	protected virtual void SetupInstantEndTurnConditions()
	{
	}

	/// <summary>
	/// A side had to draw from an empty deck.
	/// </summary>
	protected virtual void OnShortageDeck(BattlePlayerBase player)
	{
		VfxMgr.RegisterSequentialVfx(JudgeBattleResult());
	}

	public virtual void SetupEnemyAI()
	{
	}

	public virtual IInnerOptionsBuilder CreateEnemyInnerOptionsBuilder()
	{
		return new EnemyAIInnerOptionsBuilder();
	}

	protected virtual TouchControl CreateTouchControl()
	{
		return new TouchControl(this, _battleCamera, _backGround);
	}

	protected virtual int CreateBackgroundId()
	{
		return 0;
	}

	public virtual void SetBattleMenuBtnVisibility()
	{
	}

	/// <summary>
	/// Gives each side its evolve points: the side going second gets one more and may evolve one turn
	/// earlier.
	/// </summary>
	public void SetupEvolCount(bool didPlayerGoFirst)
	{
		var first = GetBattlePlayer(didPlayerGoFirst);
		var second = GetBattlePlayer(!didPlayerGoFirst);
		first.EvolCount = BattlePlayerBase.DEFAULT_EVOLUTION_COUNT;
		first.EvolveWaitTurnCount = BattlePlayerBase.FIRST_EVOLVE_WAIT_TURN;
		second.EvolCount = BattlePlayerBase.DEFAULT_EVOLUTION_COUNT + 1;
		second.EvolveWaitTurnCount = BattlePlayerBase.SECOND_EVOLVE_WAIT_TURN;
	}

	/// <summary>
	/// Starts a battle in the middle: each side's play point maximum is set (when asked).
	/// </summary>
	public void SetupInitialGameState(bool checkPlayerPP, bool checkEnemyPP, int playerPP, int enemyPP)
	{
		if (checkPlayerPP)
		{
			BattlePlayer.SetPpTotal(playerPP);
		}
		if (checkEnemyPP)
		{
			BattleEnemy.SetPpTotal(enemyPP);
		}
	}

	//=========================================================
	// Phases
	//=========================================================

	/// <summary>
	/// Starts the battle with the first phase of the phase creator.
	/// </summary>
	public virtual VfxBase StartBattle()
	{
		SetupBattlePlayersEvent();
		SetupInstantEndTurnConditions();
		return PhaseCreator != null ? ChangePhase(PhaseCreator.CreateFirstPhase()) : NullVfx.GetInstance();
	}

	public virtual VfxBase LoadOpponentObjects()
	{
		return BattleEnemy.LoadResources();
	}

	/// <summary>
	/// The opening starts; firstAttack is 1 when the player goes first.
	/// </summary>
	public virtual void StartOpening(int FirstAttack)
	{
		IsFirst = FirstAttack != 0;
		SetupEvolCount(IsFirst);
		if (OnStartOpening != null)
		{
			OnStartOpening(IsFirst);
		}
		if (PhaseCreator != null)
		{
			VfxMgr.RegisterSequentialVfx(ChangePhase(PhaseCreator.CreateOpeningPhase()));
		}
	}

	public IPhase GetCurrentPhase()
	{
		return _currentPhase;
	}

	/// <summary>
	/// Leaves the current phase and enters the next; returns the effects of both.
	/// </summary>
	public VfxBase ChangePhase(IPhase nextPhase)
	{
		var result = SequentialVfxPlayer.Create();
		if (_currentPhase != null)
		{
			result.Register(_currentPhase.Teardown());
		}
		_currentPhase = nextPhase;
		if (nextPhase != null)
		{
			result.Register(nextPhase.Setup());
		}
		return result;
	}

	/// <summary>
	/// One frame: the phase runs and may hand over to the next one.
	/// </summary>
	public virtual void Update(float dt)
	{
		if (IsPause || _currentPhase == null)
		{
			return;
		}
		var next = _currentPhase.Update(dt);
		if (next != null)
		{
			VfxMgr.RegisterSequentialVfx(next.Vfx);
			if (next.Value != null && next.Value != _currentPhase)
			{
				VfxMgr.RegisterSequentialVfx(ChangePhase(next.Value));
			}
		}
	}

	public void Pause()
	{
		IsPause = true;
		if (_currentPhase != null)
		{
			_currentPhase.Pause();
		}
	}

	public void Resume()
	{
		IsPause = false;
	}

	public void MulliganSubmit()
	{
		if (OnSubmitMulligan != null)
		{
			OnSubmitMulligan();
		}
	}

	//=========================================================
	// Turns
	//=========================================================

	/// <summary>
	/// The player's turn starts.
	/// </summary>
	public virtual VfxBase ControlTurnStartPlayer()
	{
		return TurnStart(BattlePlayer);
	}

	/// <summary>
	/// The opponent's turn starts.
	/// </summary>
	public virtual VfxBase ControlTurnStartOpponent()
	{
		return TurnStart(BattleEnemy);
	}

	VfxBase TurnStart(BattlePlayerBase player)
	{
		if (IsBattleEnd)
		{
			return NullVfx.GetInstance();
		}
		CurrentTurn++;
		var result = SequentialVfxPlayer.Create();
		result.Register(player.TurnStart(new SkillProcessor()));
		result.Register(JudgeBattleResult());
		return result;
	}

	/// <summary>
	/// The side whose turn it is ends it; the other side's turn starts.
	/// </summary>
	public virtual VfxBase TurnEnd()
	{
		var player = BattlePlayer.IsSelfTurn ? (BattlePlayerBase)BattlePlayer : BattleEnemy;
		var result = SequentialVfxPlayer.Create();
		result.Register(player.TurnEnd(new SkillProcessor()));
		result.Register(JudgeBattleResult());
		if (!IsBattleEnd)
		{
			result.Register(player == BattlePlayer ? ControlTurnStartOpponent() : ControlTurnStartPlayer());
		}
		return result;
	}

	//=========================================================
	// End
	//=========================================================

	/// <summary>
	/// Decides whether the battle is over: a leader at 0 life or a side that had to draw from an
	/// empty deck loses; both at once is a draw. Returns the end effect when it is over.
	/// </summary>
	public virtual VfxBase JudgeBattleResult()
	{
		if (BattleResult != BATTLE_RESULT_TYPE.NONE)
		{
			return NullVfx.GetInstance();
		}
		bool playerLost = (BattlePlayer.Class != null && BattlePlayer.Class.Life <= 0) || BattlePlayer.IsShortageDeck;
		bool enemyLost = (BattleEnemy.Class != null && BattleEnemy.Class.Life <= 0) || BattleEnemy.IsShortageDeck;
		if (!playerLost && !enemyLost)
		{
			return NullVfx.GetInstance();
		}
		FinishType = (BattlePlayer.IsShortageDeck || BattleEnemy.IsShortageDeck) ? FINISH_TYPE.DECK_OUT : FINISH_TYPE.NORMAL;
		if (playerLost && enemyLost)
		{
			BattleResult = BATTLE_RESULT_TYPE.DRAW;
			return DeadClass(true, FinishType);
		}
		BattleResult = playerLost ? BATTLE_RESULT_TYPE.LOSE : BATTLE_RESULT_TYPE.WIN;
		var result = SequentialVfxPlayer.Create();
		result.Register(DeadClass(playerLost, FinishType));
		result.Register(InstantVfx.Create(() => InitiateGameEndSequence(!playerLost)));
		return result;
	}

	/// <summary>
	/// The leader of a side falls.
	/// </summary>
	public virtual VfxBase DeadClass(bool isPlayer, FINISH_TYPE finishType)
	{
		FinishType = finishType;
		var classCard = GetBattlePlayer(isPlayer).Class;
		if (classCard == null || classCard.VfxCreator == null)
		{
			return NullVfx.GetInstance();
		}
		return classCard.VfxCreator.CreateDestroy(classCard.DeathTypeInfo, GetBattlePlayer(isPlayer));
	}

	/// <summary>
	/// The battle is over: the result phase starts.
	/// </summary>
	public virtual void InitiateGameEndSequence(bool isWin)
	{
		if (BattleResult == BATTLE_RESULT_TYPE.NONE)
		{
			BattleResult = isWin ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE;
		}
		if (isWin && OnWin != null)
		{
			OnWin();
		}
		if (PhaseCreator != null)
		{
			VfxMgr.RegisterSequentialVfx(ChangePhase(PhaseCreator.CreateResultPhase(isWin)));
		}
	}

	/// <summary>
	/// The player gives up.
	/// </summary>
	public virtual void PlayRetire()
	{
		FinishType = FINISH_TYPE.RETIRE;
		if (BattlePlayer.Class != null)
		{
			VfxMgr.RegisterSequentialVfx(BattlePlayer.Class.Retire(new SkillProcessor()));
		}
		VfxMgr.RegisterSequentialVfx(JudgeBattleResult());
	}

	public virtual void FinishBattle()
	{
		IsStopOperate = true;
	}

	public virtual void DisposeBattleGameObj()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
