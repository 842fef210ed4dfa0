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
	public const int SIMPLE_STAGE_FIELD_ID = 9;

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
	public PracticeAISettingDataSet PracticeAISettingList { get { return Data.Master.PracticeAISettingList; } }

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
	/// <summary>
	/// The head of the arrow drawn from an attacker to the pointer.
	/// </summary>
	public GameObject AttackArrowHead;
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
	public event Func<VfxBase> OnSubmitMulligan;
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
	/// log and the details); it is not put into any zone. It is made on one client only, so it
	/// takes the number of the card it stands for, or the next number without taking it, and the
	/// cards made later are numbered alike on both clients.
	/// </summary>
	public virtual BattleCardBase CreateTransformCardRegisterVfx(BattleCardBase card, int cardId, bool isPlayer, GameObject gameObject = null)
	{
		return CreateBattleCard(CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId), isPlayer, card != null ? card.Index : _nextCardIndex, gameObject);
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

	/// <summary>
	/// The field of the battle: the simple stage when the player chose it in the settings, else a
	/// story battle's is the one its area set.
	/// </summary>
	protected virtual int CreateBackgroundId()
	{
		if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SIMPLE_STAGE))
		{
			return SIMPLE_STAGE_FIELD_ID;
		}
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		return dataMgr.m_BattleType == DataMgr.BattleType.STORY ? dataMgr.GetStory3DFieldID() : 0;
	}

	/// <summary>
	/// The 3D field of the given id; an unknown id (0: none set) gets the simple stage.
	/// </summary>
	protected virtual BackGroundBase CreateBackGround(int fieldId, int bgmId)
	{
		switch (fieldId)
		{
			case 1: return new ForestField(bgmId);
			case 2: return new CastleField(bgmId);
			case 3: return new VolcanoField(bgmId);
			case 4: return new RoyalPalaceField(bgmId);
			case 5: return new TempleField(bgmId);
			case 6: return new ChateauField(bgmId);
			case 7: return new LaboratoryField(bgmId);
			case 8: return new GateField(bgmId);
			case 10: return new PlazField(bgmId);
			case 11: return new ForestNightField(bgmId);
			case 14: return new RoyalPalaceNightField(bgmId);
			case 15: return new TempleNightField(bgmId);
			case 17: return new LaboratoryNightField(bgmId);
			case 18: return new YuwanField(bgmId);
			case 20: return new PlazRiotingField(bgmId);
			case 21: return new HillField(bgmId);
			case 22: return new AlleyField(bgmId);
			case 23: return new HillRiotingField(bgmId);
			case 30: return new IronField(bgmId);
			case 31: return new NateField(bgmId);
			case 32: return new Nat2Field(bgmId);
			case 1001: return new SpecialArenaField(bgmId);
			case 1002: return new llField();
			default: return new ArenaField(bgmId); // SIMPLE_STAGE_FIELD_ID
		}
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
	/// <summary>
	/// A prepared board state (tutorials): both sides' play points, evolve points, leaders' life
	/// and the opponent's deck size. A value of 0 for a life or the deck size keeps what there is;
	/// setItem1 marks the tutorial's first item as given.
	/// </summary>
	public void SetupInitialGameState(bool checkPlayerPP, bool checkEnemyPP, int playerMaxPP, int playerCurrentPP,
		int enemyMaxPP, int enemyCurrentPP, int playerCurrentSP, int playerMaxSP, int playerMaxSPCap,
		int enemyCurrentSP, int enemyMaxSP, int enemyMaxSPCap, int playerCurrentHp, int enemyCurrentHp,
		int enemyRemainingDeckCount, bool setItem1)
	{
		if (checkPlayerPP)
		{
			BattlePlayer.SetPpTotal(playerMaxPP);
			BattlePlayer.Pp = Math.Min(playerCurrentPP, BattlePlayer.PpTotal);
		}
		if (checkEnemyPP)
		{
			BattleEnemy.SetPpTotal(enemyMaxPP);
			BattleEnemy.Pp = Math.Min(enemyCurrentPP, BattleEnemy.PpTotal);
		}
		BattlePlayer.EvolCount = Math.Min(playerCurrentSP, Math.Max(playerMaxSP, playerMaxSPCap));
		BattleEnemy.EvolCount = Math.Min(enemyCurrentSP, Math.Max(enemyMaxSP, enemyMaxSPCap));
		if (playerCurrentHp > 0 && BattlePlayer.Class != null)
		{
			BattlePlayer.Class.SetLife(playerCurrentHp, BattlePlayer.Class.MaxLife);
		}
		if (enemyCurrentHp > 0 && BattleEnemy.Class != null)
		{
			BattleEnemy.Class.SetLife(enemyCurrentHp, BattleEnemy.Class.MaxLife);
		}
		if (enemyRemainingDeckCount > 0)
		{
			while (BattleEnemy.DeckCardList.Count > enemyRemainingDeckCount)
			{
				BattleEnemy.DeckCardList.RemoveAt(BattleEnemy.DeckCardList.Count - 1);
			}
		}
		IsSetTutorialItem1 = setItem1;
	}

	/// <summary>
	/// A prepared board state of a story battle: who goes first, whether the player's own leader
	/// is shown, both leaders' life and maximum, and the extra damage each side's followers and
	/// spells deal.
	/// </summary>
	public void SetupInitialGameState(bool isFirstAttackPlayer, bool useOwnerChara, int playerHp, int playerMaxHp,
		int enemyHp, int enemyMaxHp, int oilPoint, int powerBonus, int playerExCharaDmg, int playerExSpellDmg,
		int enemyExCharaDmg, int enemyExSpellDmg)
	{
		IsFirst = isFirstAttackPlayer;
		UseOwnerChara = useOwnerChara;
		if (BattlePlayer.Class != null)
		{
			BattlePlayer.Class.SetLife(playerHp, playerMaxHp);
		}
		if (BattleEnemy.Class != null)
		{
			BattleEnemy.Class.SetLife(enemyHp, enemyMaxHp);
		}
		OilPoint = oilPoint;
		PowerBonus = powerBonus;
		BattlePlayer.ExCharaDamage = playerExCharaDmg;
		BattlePlayer.AddDamage = playerExSpellDmg;
		BattleEnemy.ExCharaDamage = enemyExCharaDmg;
		BattleEnemy.AddDamage = enemyExSpellDmg;
	}

	public bool IsSetTutorialItem1 { get; private set; }
	public bool UseOwnerChara { get; private set; }
	public int OilPoint { get; private set; }
	public int PowerBonus { get; private set; }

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
	/// The battle scene is loading: the first phase of the phase creator (loading) starts.
	/// </summary>
	public VfxBase BeginLoading()
	{
		if (PhaseCreator == null || _currentPhase != null)
		{
			return NullVfx.GetInstance();
		}
		var dataMgr = GameMgr.GetIns().GetDataMgr();
		_backGround = CreateBackGround(CreateBackgroundId(), dataMgr.m_BattleType == DataMgr.BattleType.STORY ? dataMgr.GetStoryBgmID() : 0);
		SetBattleMenuBtnVisibility();
		return ChangePhase(PhaseCreator.CreateFirstPhase());
	}

	/// <summary>
	/// The battle proper starts (after the opening and the mulligan): the main phase, and the first
	/// turn of the side that goes first.
	/// </summary>
	public virtual VfxBase StartBattle()
	{
		SetupBattlePlayersEvent();
		SetupInstantEndTurnConditions();
		var result = SequentialVfxPlayer.Create();
		if (PhaseCreator != null)
		{
			result.Register(ChangePhase(PhaseCreator.CreateMainPhase()));
		}
		result.Register(StartFirstTurn());
		return result;
	}

	/// <summary>
	/// The first turn, of the side that goes first.
	/// </summary>
	protected virtual VfxBase StartFirstTurn()
	{
		return IsFirst ? ControlTurnStartPlayer() : ControlTurnStartOpponent();
	}

	/// <summary>
	/// Both sides' leaders and decks, from the battle's data (the chosen leaders and the card lists
	/// of the two decks); made once. Each deck is shuffled with the battle's seeded random while
	/// decks are drawn at random (IsRandomDraw). A network battle (live, watched, replayed or
	/// recovered) takes both decks from the match's data in the server's order and numbering
	/// instead, unshuffled, and each leader is 0 on its side, so that both clients and the server
	/// name every card alike.
	/// </summary>
	public virtual void SetupBattlePlayers()
	{
		if (BattlePlayer.Class != null)
		{
			return;
		}
		var gameMgr = GameMgr.GetIns();
		var dataMgr = gameMgr != null ? gameMgr.GetDataMgr() : null;
		if (dataMgr == null)
		{
			return;
		}
		var networkInfo = gameMgr.IsNetworkBattle ? gameMgr.GetNetworkUserInfoData() : null;
		CreateClassCard(true, dataMgr.GetPlayerCharaId());
		_nextCardIndex = networkInfo != null ? 0 : _nextCardIndex;
		CreateClassCard(false, dataMgr.GetEnemyCharaId(), dataMgr.m_EnemyAIMaxLife > 0 ? dataMgr.m_EnemyAIMaxLife : ClassBattleCardBase.DEFAULT_LIFE);
		if (networkInfo != null)
		{
			SetupNetworkDeck(true, networkInfo.GetSelfDeck());
			SetupNetworkDeck(false, networkInfo.GetOpponentDeck());
			return;
		}
		SetupDeck(true, ToCardParameters(dataMgr.GetCurrentDeckData()));
		SetupDeck(false, ToCardParameters(dataMgr.GetCurrentEnemyDeckData()));
	}

	/// <summary>
	/// A side's deck as the server numbers and orders it; the cards made later in the battle take
	/// the numbers after those of both decks.
	/// </summary>
	void SetupNetworkDeck(bool isPlayer, List<CardDataModel> deck)
	{
		var master = CardMaster.GetInstanceForBattle();
		var cards = new List<BattleCardBase>();
		foreach (var card in deck)
		{
			var parameter = master != null ? master.GetCardParameterFromId(card.CardId) : null;
			if (parameter != null)
			{
				cards.Add(CreateBattleCard(parameter, isPlayer, card.Index));
				_nextCardIndex = Math.Max(_nextCardIndex, card.Index + 1);
			}
		}
		GetBattlePlayer(isPlayer).MoveToDeck(cards);
	}

	List<CardParameter> ToCardParameters(IEnumerable<int> cardIds)
	{
		var master = CardMaster.GetInstanceForBattle();
		var result = new List<CardParameter>();
		if (cardIds == null || master == null)
		{
			return result;
		}
		foreach (var cardId in cardIds)
		{
			var parameter = master.GetCardParameterFromId(cardId);
			if (parameter != null)
			{
				result.Add(parameter);
			}
		}
		if (IsRandomDraw)
		{
			for (int i = result.Count - 1; i > 0; i--)
			{
				int j = StableRandom(i + 1);
				var swap = result[i];
				result[i] = result[j];
				result[j] = swap;
			}
		}
		return result;
	}

	public virtual VfxBase LoadOpponentObjects()
	{
		return BattleEnemy.LoadResources();
	}

	/// <summary>
	/// The opening starts; firstAttack is 0 when the player goes first.
	/// </summary>
	public virtual void StartOpening(int FirstAttack)
	{
		SetupBattlePlayers();
		IsFirst = FirstAttack == 0;
		DataMgr.SpecialBattleSetting.ApplyOnOpening(this);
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
		if (_backGround != null)
		{
			_backGround.UpdateFieldRandom();
		}
		// A phase that stays hands itself back; the effects it played may have changed the phase meanwhile (the battle's end).
		var phase = _currentPhase;
		var next = phase.Update(dt);
		if (next != null)
		{
			VfxMgr.RegisterSequentialVfx(next.Vfx);
			if (next.Value != null && next.Value != phase)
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

	/// <summary>
	/// The user submits the mulligan (its button): the chosen cards are exchanged.
	/// </summary>
	public void MulliganSubmit()
	{
		VfxMgr.RegisterSequentialVfx(MulliganMgr.Submit(this));
		if (OnSubmitMulligan != null)
		{
			foreach (Func<VfxBase> handler in OnSubmitMulligan.GetInvocationList())
			{
				VfxMgr.RegisterSequentialVfx(handler());
			}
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
		var result = SequentialVfxPlayer.Create();
		result.Register(TurnStart(BattleEnemy));
		result.Register(InstantVfx.Create(() =>
		{
			// Against the AI, it plays the opponent's turn once the turn start has been shown.
			if (!IsBattleEnd && EnemyAI != null && BattleEnemy.EnableEnemyAI && BattleEnemy.IsSelfTurn)
			{
				EnemyAI.ExecuteEnemyAI(true);
			}
		}));
		return result;
	}

	VfxBase TurnStart(BattlePlayerBase player)
	{
		var judge = JudgeBattleResult();
		if (IsBattleEnd)
		{
			return judge;
		}
		CurrentTurn++;
		var result = SequentialVfxPlayer.Create();
		result.Register(player.TurnStart(new SkillProcessor()));
		result.Register(JudgeBattleResult());
		return result;
	}

	/// <summary>
	/// The side whose turn it is ends it. The other side's turn is started by what follows the end
	/// of a turn (OnTurnEndFinish of the side) in a battle on this device, and by the server's
	/// turn start in a network battle.
	/// </summary>
	public virtual VfxBase TurnEnd()
	{
		var player = BattlePlayer.IsSelfTurn ? (BattlePlayerBase)BattlePlayer : BattleEnemy;
		var result = SequentialVfxPlayer.Create();
		result.Register(player.TurnEnd(new SkillProcessor()));
		result.Register(JudgeBattleResult());
		return result;
	}

	//=========================================================
	// End
	//=========================================================

	/// <summary>
	/// Decides whether the battle is over: a leader at 0 life or a side that had to draw from an
	/// empty deck loses; when both fall at once, the side whose turn it is loses (as a recovered
	/// battle shows it). Returns the end effect when it is over.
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
			playerLost = BattlePlayer.IsSelfTurn;
		}
		BattleResult = playerLost ? BATTLE_RESULT_TYPE.LOSE : BATTLE_RESULT_TYPE.WIN;
		var result = SequentialVfxPlayer.Create();
		result.Register(DeadClass(playerLost, FinishType));
		result.Register(IsJudgeEndingBattle ? (VfxBase)InstantVfx.Create(() => InitiateGameEndSequence(!playerLost)) : NullVfx.GetInstance());
		return result;
	}

	/// <summary>
	/// Whether the judge itself starts the result phase; a network battle waits for the server's result.
	/// </summary>
	protected virtual bool IsJudgeEndingBattle { get { return true; } }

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
