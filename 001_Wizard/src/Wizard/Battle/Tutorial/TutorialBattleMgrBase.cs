/*
 * Runs a scripted tutorial battle on top of the regular battle manager. Subclasses supply decks,
 * starting hands and a queue of scripted player turns, and this base blocks every card interaction
 * except the one the current scripted action names. The constructor loads the skip button, the
 * drag-and-drop label, the popup images and effects, and then the AI data. Only when those loads
 * finish does it wire gameplay events to actions and build the decks. Each gameplay hook calls
 * ExecuteTutorialAction, which fires the action's success handlers, reports progress to the server
 * and moves to the next action. Guide effects are attached to action lifecycle events and tracked
 * so retire, skip and dispose can hide, stop or destroy them.
 */
using Battle.EnemyAI.Options;
using UnityEngine;
using System.Collections.Generic;
using System; 
using System.Linq; 
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// Base for each numbered tutorial battle. A subclass provides the tutorial number, the
	/// character and class IDs, both decks, and optionally the starting hands plus the player and
	/// enemy action scripts.
	/// </summary>
	public abstract class TutorialBattleMgrBase : BattleMgrBase
	{
		/// <summary>
		/// Tutorial numbers above this count are story tutorials. Story image names subtract it, so
		/// tutorial 5 uses images named "tutorial_how_to_class_2_N".
		/// </summary>
		private const int REGULAR_TUTORIALS_COUNT = 3;
		
        /// <summary>
        /// Card and class IDs shared by subclasses when they build decks and scripted actions.
        /// </summary>
        protected static class TutorialConstants
        {
            public const int ALLY_CLASS = 0;
            public const int ENEMY_CLASS = 0;

            public const int GOBLIN = 100011010;
            public const int FIGHTER = 100011020;
            public const int MERCENARY_DRIFTER = 100011030;
            public const int ANGELIC_SWORD_MAIDEN = 100011050;
            public const int GOLIATH = 100011040;
			public const int FAIRY = 900111010;
            public const int LIZARD_MAN = 101021020;
            public const int GOBLIN_KING = 900031010;

			public const int WELL_OF_DESTINY = 100012010;
        	public const int ELF_TRACKER = 100111070;
            public const int DEMON_STORM = 100624010;
            public const int DARK_GENERAL = 100611050;
            public const int BEASTLY_VOW = 100713010;
            public const int GREATER_PRIESTESS = 100721010;
            public const int BLACKENED_SCRIPTURE = 100714020;
            public const int HOLYFLAME_TIGER = 900711020;
            public const int DESERT_RIDER = 101011020;
            public const int BELLRINGER_ANGEL = 101021010;

			public const int MAGIC_MISSILE = 100314020;
			public const int WIND_BLAST = 100314040;
			public const int CONJURE_GOLEM = 100314030;
			public const int LIGHTNING_SHOOTER = 100321030;
			public const int CLAY_GOLEM = 900311020;

			public const int HELLS_UNLEASHER = 100521020;
            public const int SPECTRE = 100511020;
            public const int UNDYING_RESENTMENT = 100514010;
            public const int LICH = 900511040;
            public const int EXECUTION = 101024030;

            public const int DRAGON_ORACLE = 100414010;
            public const int DRAGON_RIDER = 100411010;
            public const int DRAGON_WARRIOR = 100421010;
            public const int MINOTAUR = 101011010;

			public const int NINJA_MASTER = 100211050;
			public const int ROYAL_BANNER = 100222010;

			public const int DARK_ELF_FAURE = 100111060;
			public const int ELF_METALLURGIST = 100121020;
			public const int SYLVAN_JUSTICE = 100114010;
			public const int SHIELD_ANGEL = 101011030;

			public const int BLACK_IRON_SOLDIER = 100811050;
			public const int IRON_FISTFIGHTER = 100811040;
			public const int BLACK_AND_WHITE_WING_NEKKS = 100821020;
        }	
		
		/// <summary>
		/// One entry per scripted player turn, consumed in order at each player turn start by
		/// SetupNextTurnActions. Once it is empty, later turns run unscripted with
		/// currentTurnActions left null.
		/// </summary>
		protected System.Collections.Generic.Queue<TutorialSingleTurnActions> playerActions;
		/// <summary>
		/// Holds the guide effects (arrows and fingers) started through the Show helpers, with no
		/// duplicates. Retire hides them, skip stops them, and dispose stops, unregisters and
		/// destroys them.
		/// </summary>
		protected List<Effect> TutoEffectList = new List<Effect>();
	
		/// <summary>
		/// While currentAction is null no scripted step is pending. Play, attack, select and evolve
		/// checks then refuse every card, while detail viewing and instant turn end are allowed.
		/// </summary>
		protected TutorialSingleTurnActions currentTurnActions;
		protected TutorialAction currentAction;
		/// <summary>
		/// TutorialPopupCount indexes the tutorial's data rows and advances for every popup,
		/// including text-only type D popups. TutorialImageCount advances only for popups with an
		/// image, which matches the tipNo numbering used when the images were requested.
		/// </summary>
		protected int TutorialPopupCount;
		protected int TutorialImageCount;
		protected List<string> TutorialDownloadPath;
		protected UIButton TutoSkipBtn;
		protected Cute.ResourcesManager ResourceMgr;
		/// <summary>
		/// Set on retire or on a confirmed skip. It ends the battle through IsBattleEnd and stops
		/// any further arrows, fingers, drag texts and queued popups from appearing.
		/// </summary>
		public bool wasTutorialMissionFailed = false;
		/// <summary>
		/// Latest popup created by CreateTutorialDialog, reset to null when that dialog closes.
		/// Dispose hides it if it is still open.
		/// </summary>
		private DialogBase _dialog;

		/// <summary>
		/// Key into Data.Master.TutorialDictionary. It also selects story or regular asset paths
		/// through IsStoryTutorial.
		/// </summary>
		public abstract int TutorialNumber { get; }
		protected abstract int PlayerCharaID { get; } 	
		protected abstract int EnemyCharaID { get; } 	
		protected abstract int EnemyClassID { get; } 	
		
        #region Constructor	
        /// <summary>
        /// The order matters here. The touch control and the player action script are created
        /// first. The tap-effect layers are set here because they are readonly and the finger setup
        /// helpers read them. Event wiring and deck setup wait in a callback until every resource
        /// has loaded. CreatePlayerActions is virtual and runs during construction, so an override
        /// must not depend on fields the subclass's own constructor sets.
        /// </summary>
        public TutorialBattleMgrBase(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
			TouchControl = CreateTouchControl();
			GameMgr.GetIns().SetBattleCtrl(new BattleControl());
			
			currentTurnActions = null;
			currentAction = null;
			playerActions = CreatePlayerActions();
			tapEffectUILayer = LayerMask.NameToLayer("SystemUI");
			tapEffectBattleLayer = LayerMask.NameToLayer("Loading");
			
			// Deferred until assets and AI CSV data are ready, because SetupTutorialActionEvents
			// subscribes to BattlePlayer and TouchControl events and InitializeDeck feeds the data
			// manager.
			var tutorialInitialFunctionCall = new System.Action(() => {
				SetupTutorialActionEvents();

				InitializeDeck();
			});
			
			LoadTutorialResources(tutorialInitialFunctionCall);
        }
		#endregion //Constructor

		#region Properties
		/// <summary>
		/// For example, tutorials 1 to 3 are regular and tutorial 4 onward are story tutorials.
		/// </summary>
		protected override bool IsStoryTutorial { get { return TutorialNumber > REGULAR_TUTORIALS_COUNT; } }
		protected override bool DisableCustomMouse { get { return true; } }

		public System.Action OnEnterMulliganAbandonZone { get; protected set; }
		public System.Action OnExitMulliganAbandonZone { get; protected set; }
		public System.Func<VfxBase> OnMulliganDragSuccess { get; protected set; }
		public bool IsUseTutorialSkip { get; private set; }
		#endregion Properties

		/// <summary>
		/// A failed or skipped tutorial counts as ended even when neither side has won.
		/// </summary>
		public override bool IsBattleEnd
		{
			get 
			{
				return base.IsBattleEnd || wasTutorialMissionFailed;
			}
		}
		
		/// <summary>
		/// Both sides get a fixed 30-card maximum, whatever the isSelf argument.
		/// </summary>
		public override int GetMaxDeckCount(bool isSelf)
		{
			return 30;
		}
		
		protected virtual TouchControl CreateTouchControl()
		{
			return new TutorialTouchControl(this, _battleCamera, _backGround);
		}

		public override IInnerOptionsBuilder CreateEnemyInnerOptionsBuilder()
		{
			return new EnemyAIInnerOptionsBuilder();
		}

		/// <summary>
		/// Story tutorials also disable the battle menu options button. Both kinds then queue the
		/// opening phase as a sequential vfx.
		/// </summary>
		public override void StartOpening( int FirstAttack )
		{
			if (IsStoryTutorial)
			{
				this.BattleUIContainer.ButtonControl._isBattleMenuOptionsButtonPressable = false;
			}

			var openingPhaseVfx = ChangePhase(PhaseCreator.CreateOpeningPhase());
			VfxMgr.RegisterSequentialVfx(openingPhaseVfx);
		}
		
		/// <summary>
		/// Zeroes the sprite alpha and deactivates the object. ShowMenuButton undoes both,
		/// activating first and then restoring alpha to 1.
		/// </summary>
		public override void SetBattleMenuBtnVisibility()
		{
			MenuButtonObject.GetComponentInChildren<UISprite>().alpha = 0;
			MenuButtonObject.SetActive(false);
		}

		protected void ShowMenuButton()
		{
			MenuButtonObject.SetActive(true);
			MenuButtonObject.GetComponentInChildren<UISprite>().alpha = 1;
		}

		/// <summary>
		/// When one side's turn-end finishes, the other side's turn starts. A shortage on either
		/// deck is routed to OnShortageDeck with that side.
		/// </summary>
		protected override void SetupEvent()
		{
			base.SetupEvent();			
			
			BattlePlayer.OnShortageDeck += () => OnShortageDeck(BattlePlayer);
			BattleEnemy.OnShortageDeck += () => OnShortageDeck(BattleEnemy);
			
			BattlePlayer.OnTurnEndFinish += ControlTurnStartOpponent;			
			BattleEnemy.OnTurnEndFinish += ControlTurnStartPlayer;
		}

		#region PlayerSetup
		/// <summary>
		/// On retire the tutorial is marked failed, its guide effects are hidden, any open dialog
		/// is closed and the card detail panel is hidden, so no tutorial UI stays over the result
		/// screen.
		/// </summary>
		public override void SetupBattlePlayersEvent()
		{
			base.SetupBattlePlayersEvent();
			
			BattlePlayer.PlayerBattleView.OnRetire += () => {
				wasTutorialMissionFailed = true;
				DisableAllTutorialEffects();
				CloseCurrentDialog();
				DetailMgr.DetailPanelControl.Hide();
			};
		}
		#endregion

		/// <summary>
		/// Null results from the effect manager and repeats are ignored, so a re-shown arrow on the
		/// same effect is listed only once.
		/// </summary>
		protected void AddTutorialEffectToList(Effect effect)
		{
			if (effect == null || TutoEffectList.Contains(effect))
			{
				return;
			}
			else
			{
				TutoEffectList.Add(effect);
			}
		}

		/// <summary>
		/// Only deactivates the effects and leaves them in the list, so DisposeBattleGameObj can
		/// still stop and destroy them later.
		/// </summary>
		protected void DisableAllTutorialEffects()
		{
			for(int i = 0; i < TutoEffectList.Count; i++)
			{
				TutoEffectList[i].gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Only stops the enemy AI and does not call the base implementation.
		/// </summary>
		public override void FinishBattle()
		{
			EnemyAI.StopEnemyAI();
		}
		
		// オブジェクトの破棄
		public override void DisposeBattleGameObj()
		{
			// Runs after the base teardown. It destroys the skip button and the drag label that
			// LoadTutorialResources created, stops, unregisters and destroys each tracked effect,
			// and releases the downloaded asset group.
			base.DisposeBattleGameObj();
            UnityEngine.Object.Destroy(TutoSkipBtn.gameObject);
			UnityEngine.Object.Destroy(_dragAndDropObject);

			for( int i = 0; i < TutoEffectList.Count; i++ ) 
			{
				TutoEffectList[i].Stop();
				GameMgr.GetIns().GetEffectMgr().RemoveEffectList( TutoEffectList[i] );
				UnityEngine.Object.Destroy(TutoEffectList[i].gameObject);
			}
			
			// Releases exactly the paths that LoadTutorialResources requested, then empties the
			// list.
			ResourceMgr.RemoveAssetGroup(TutorialDownloadPath);
			TutorialDownloadPath.Clear();
			TutoEffectList.Clear();
			TutoSkipBtn = null;
			
			// A popup can still be open here. It is hidden rather than closed, so its close
			// handlers do not run.
			if (_dialog != null)
			{
				_dialog.SetDisp(false);
			}
		}

		#region LoadResource
		/// <summary>
		/// Sets the counters and path list, builds the hidden skip button and drag-and-drop label,
		/// and collects one image path plus its effect paths for each popup that has an image. It
		/// loads those paths as a group, then loads the AI CSV from practice setting (0, 0), and
		/// only then invokes the callback.
		/// </summary>
		private void LoadTutorialResources(System.Action callback)
		{
			ResourceMgr = Cute.Toolbox.ResourcesManager;
            TutorialDownloadPath = new List<string>();
            TutorialPopupCount = 0;
			TutorialImageCount = 0;

			GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Tutorial/BtnSkipTutorial");
			// Parented under the UI camera and anchored to the UI container camera. It stays
			// hidden until a subclass activates it.
			TutoSkipBtn = NGUITools.AddChild( UIManager.GetInstance().getCamera().gameObject, GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Tutorial/BtnSkipTutorial")).GetComponent<UIButton>();
			TutoSkipBtn.GetComponent<UIAnchor>().uiCamera = GameMgr.GetIns().GetGameObjMgr().GetUIContainerCam();
			TutoSkipBtn.gameObject.SetActive( false );
			//クリックアクション
			TutoSkipBtn.onClick.Clear();
			
			// A click blocks card touches with a CanNotTouchCardVfx and opens a confirm dialog.
			// Both outcomes end that block: confirming also stops the tutorial and starts the end
			// sequence, and the other buttons just continue.
			TutoSkipBtn.onClick.Add( new EventDelegate( () => { 
				CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx();
				BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);

				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
				var SystemText = Data.SystemText;

				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(SystemText.Get("Tutorial_0008"));
				dialog.SetText(SystemText.Get("Tutorial_0009"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				dialog.SetButtonText(SystemText.Get("Dia_Tutorial_001_Button"));

				// The flags are set before InitiateGameEndSequence runs, so IsUseTutorialSkip and
				// wasTutorialMissionFailed are already true during the end sequence.
				EventDelegate closeAction = new EventDelegate(() => {
					IsUseTutorialSkip = true;
					StopTutorial();
					BattleMgrBase.GetIns().InitiateGameEndSequence(true);
					canNotTouchVfx.End();
				});

				EventDelegate continueAction = new EventDelegate(() => {
					canNotTouchVfx.End();
				});

				// The first delegate confirms the skip, and every other button slot just resumes
				// play.
				dialog.SetButtonDelegate(closeAction, continueAction, continueAction, continueAction);
				// A high panel depth keeps the skip dialog above the tutorial popups and battle
				// UI.
				dialog.SetPanelDepth(2000);
			}));

            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Tutorial/DragAndDropText");
			_dragAndDropObject = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject, GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Tutorial/DragAndDropText"));
			_dragAndDropObject.GetComponent<UIAnchor>().uiCamera = GameMgr.GetIns().GetGameObjMgr().GetUIContainerCam();

			_dragAndDropLabel = _dragAndDropObject.GetComponentInChildren<UILabel>();
            _dragAndDropAnchor = _dragAndDropObject.GetComponent<UIAnchor>();
            _dragAndDropObject.SetActive(false);
			
			// Image numbers count only popups that have an image. For data rows [A, D, B], the
			// images are _1 for A and _2 for B. CreateTutorialDialog's TutorialImageCount follows
			// the same numbering.
			int tipNo = 1;
			var tutorialInfo = Data.Master.TutorialDictionary[TutorialNumber];
			for(int i = 0; i < tutorialInfo.Count; i++)
			{
				TutorialData data = tutorialInfo[i];
				
				// Type D popups have no image or effects to download.
				if(data.popup_type == TutorialData.POPUP_TYPE.TutorialPopupTypeD)
				{
					continue;
				}
				
				if (IsStoryTutorial)
				{
					// Story images use the story asset type and a number offset by the regular
					// count.
					TutorialDownloadPath.Add(ResourceMgr.GetAssetTypePath(
						string.Format("tutorial_how_to_class_{0}_{1}", TutorialNumber - REGULAR_TUTORIALS_COUNT, tipNo),
						Cute.ResourcesManager.AssetLoadPathType.StoryTutorial));

					foreach (var effectPath in data.effect_path)
					{
						TutorialDownloadPath.Add(ResourceMgr.GetAssetTypePath(effectPath, Cute.ResourcesManager.AssetLoadPathType.StoryTutorial));	
					}
				}
				else
				{
					TutorialDownloadPath.Add(ResourceMgr.GetAssetTypePath(
						string.Format("tutorial_how_to_battle_{0}_{1}", TutorialNumber, tipNo),
						Cute.ResourcesManager.AssetLoadPathType.Tutorial));

					foreach (var effectPath in data.effect_path)
					{
						TutorialDownloadPath.Add(ResourceMgr.GetAssetTypePath(effectPath, Cute.ResourcesManager.AssetLoadPathType.Tutorial));	
					}
				}
				
				tipNo++;
			}
			
			//チュートリアル戦闘用のエフェクトの読み込み
			GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectTutorialData");
			
			// The callback runs only after both the asset group and the AI CSV have loaded, so
			// event wiring and deck setup never see missing data.
			ResourceMgr.StartCoroutine_LoadAssetGroupAsync(TutorialDownloadPath, () => {
				PracticeAISettingData setting = Data.Master.PracticeAISettingList.GetSettingData(0, 0);
				AICsvLoadingInfo csvLoadingInfo = new AICsvLoadingInfo(setting.DeckId, setting.StyleId, setting.EmoteId);
				
				Data.Master.LoadAICsv(csvLoadingInfo, () => {
					callback();
				});
			}, true);
		}

		/// <summary>
		/// Marks the tutorial failed first, so Show helpers and queued popups that run later return
		/// early. It then hides the skip button, closes the open dialog and drag text, and stops
		/// every tracked effect.
		/// </summary>
		private void StopTutorial()
		{
			wasTutorialMissionFailed = true;
			DisableSkipAndCloseCurrentDialog();
			HideDragAndDropText();

			for(int i = 0; i < TutoEffectList.Count; i++)
			{
				TutoEffectList[i].Stop();
			}
		}

		protected void DisableSkipAndCloseCurrentDialog()
		{
			TutoSkipBtn.gameObject.SetActive(false);
			CloseCurrentDialog();
		}

		private void CloseCurrentDialog()
		{
			DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
			
			if (dialog != null)
			{
				dialog.CloseWithoutSelect();
			}
		}
		#endregion

		#region Card Events - Allow/Disallow Action
		/// <summary>
		/// Each check compares the card's base card ID with the current action's IDs, so any copy
		/// of a scripted card qualifies. targetCardID1 is the acting card and targetCardID2 is the
		/// attack target.
		/// </summary>
		public override void SetupCardEvent(BattleCardBase card)
		{
			base.SetupCardEvent(card);
			card.OnCheckCanPlay += () => IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.PLAY);
			card.OnCheckCanAttack += () => IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.ATTACK);
			card.OnCheckCanBeAttacked += () => IsCardTargetableDuringCurrentAction(card, TutorialAction.ActionType.ATTACK);
			// Selection is allowed only during a SELECT_SELF or SELECT_ENEMY step, and only for
			// the card whose base ID matches targetCardID1.
			card.OnCheckCanBeSelected += () => currentAction != null &&
                (currentAction.actionType == TutorialAction.ActionType.SELECT_SELF ||
                 currentAction.actionType == TutorialAction.ActionType.SELECT_ENEMY) && 
                currentAction.targetCardID1 == card.BaseParameter.BaseCardId;
			// Details open freely unless an OPEN_DETAIL step is current. During that step only the
			// scripted card can show its detail.
			card.OnCheckCanShowDetail += () => currentAction == null || 
                                              currentAction.actionType != TutorialAction.ActionType.OPEN_DETAIL ||
                                              currentAction.targetCardID1 == card.BaseParameter.BaseCardId;
			card.OnCheckCanEvolve += () => IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.EVOLVE_OPEN_DIALOGUE);
		}
		#endregion
		
		/// <summary>
		/// The base setup is passed in as a callback. The default tutorial version never invokes
		/// it, so tutorials use only their own condition unless a subclass override calls it.
		/// </summary>
		protected override void SetupInstantEndTurnConditions()
		{
			SetupTutorialInstantEndTurnConditions(() => {
				base.SetupInstantEndTurnConditions();
			});
		}

		/// <summary>
		/// The enemy plays from the CreateEnemyActions script and starts on its own once enabled.
		/// </summary>
		public override void SetupEnemyAI()
		{
			EnemyAI = new EnemyAITutorial(CreateEnemyActions());
			BattleEnemy.EnableEnemyAI = true; // Ai will automatically start
		}

		/// <summary>
		/// False when no step is pending. Otherwise true only when the given type matches the
		/// current step's type.
		/// </summary>
		public virtual bool IsActionTypeExecutable(TutorialAction.ActionType actionTypeToCompare)
		{
            if (currentAction == null)
                return false;

            return currentAction.actionType == actionTypeToCompare;
		}
		
		/// <summary>
		/// Matches the step type and the acting card. For example, a PLAY step with targetCardID1
		/// set to a card ID lets any hand card with that base ID be played.
		/// </summary>
		public virtual bool IsCardSelectableDuringCurrentAction(BattleCardBase card, TutorialAction.ActionType actionType)
		{
			if (currentAction == null)
                return false;
			
			return currentAction.actionType == actionType && currentAction.targetCardID1 == card.BaseParameter.BaseCardId;
		}
		
		/// <summary>
		/// Matches on targetCardID2, the card to be attacked, rather than the acting card.
		/// </summary>
		protected virtual bool IsCardTargetableDuringCurrentAction(BattleCardBase card, TutorialAction.ActionType actionType)
		{
			if (currentAction == null)
                return false;
			
			return currentAction.actionType == actionType && currentAction.targetCardID2 == card.BaseParameter.BaseCardId;
		}

		#region Popup Creation
		/// <summary>
		/// The popup waits behind any vfx already queued, then waits the given delay before
		/// opening.
		/// </summary>
		protected void DisplayTutorialPopup(float timeBeforePopupIsDisplayed, Action onCloseAction = null)
		{
			VfxBase vfx = CreateTutorialPopupVfx(timeBeforePopupIsDisplayed, onCloseAction);
			VfxMgr.RegisterSequentialVfx(vfx);
		}
		
		protected VfxBase CreateTutorialPopupVfx()
        {
			return CreateTutorialPopupVfx(0.5f);
        }

        /// <summary>
        /// The failure check runs when the popup is due to open, not when it is queued, so a retire
        /// or skip during the delay prevents it.
        /// </summary>
        protected VfxBase CreateTutorialPopupVfx(float timeBeforePopupIsDisplayed, Action onCloseAction = null)
		{
			var delayVfx = WaitVfx.Create(timeBeforePopupIsDisplayed);
            var displayPopupVfx = InstantVfx.Create(() => 
			{
				if (wasTutorialMissionFailed) return;
				CreateTutorialDialog(onCloseAction);
			});

            return SequentialVfxPlayer.Create(delayVfx, displayPopupVfx);
        }
		#endregion 
		
		#region RewardsPopup Creation
		/// <summary>
		/// Queues the final popup. Closing it fetches data from the server and leaves the battle
		/// scene.
		/// </summary>
		protected void DisplayTutorialRewardsPopup(float timeBeforePopupIsDisplayed)
		{
			VfxBase vfx = CreateTutorialRewardsPopupVfx(timeBeforePopupIsDisplayed);
			VfxMgr.RegisterSequentialVfx(vfx);
		}
				
        /// <summary>
        /// On close, it runs a LoadTask, parses the returned card master, and then moves to the
        /// scenario scene. Request failures and error codes go to BaseTask's shared handlers.
        /// Unlike the normal popup, this one opens even after a failure.
        /// </summary>
        protected VfxBase CreateTutorialRewardsPopupVfx(float timeBeforePopupIsDisplayed)
		{
			var delayVfx = WaitVfx.Create(timeBeforePopupIsDisplayed);

            var displayPopupVfx = InstantVfx.Create(() => 
			{
				CreateTutorialDialog(() => {
					LoadTask task = new LoadTask();
					task.SetParameter();
					BattleCoroutine.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode result) => {
						CardMaster.ParseCardMaster(task.CardMasterData, () => {
							OnRequestTutorialFinish(result);
						});
					},
						BaseTask.OnRequestFailed, 
						BaseTask.OnFailedErrorCode,
						true, false, true));
				});
			});

            return SequentialVfxPlayer.Create(delayVfx, displayPopupVfx);
        }

		/// <summary>
		/// When the given action becomes current, a handler is added to the result screen's finish
		/// event. That handler opens the next popup, and closing the popup ends the battle toward
		/// the Scenario view.
		/// </summary>
		protected void SetupStoryAfterWinPopupAction(TutorialAction tutorialAction)
		{
			tutorialAction.OnBecomeCurrentAction += () => 
			{
				BattleResultControl.OnResultFinish += () =>
				{
					CreateTutorialDialog(()=>{
						GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.Scenario);
					});
				};
			};
		}
		
		/// <summary>
		/// Builds the first scene and a loading screen, then fades out. After the fade it ends the
		/// battle, destroys the area select view and switches to the Scenario view.
		/// </summary>
		private void OnRequestTutorialFinish(Cute.NetworkTask.ResultCode successcode)
        {
            //Load.CompSceneLoad直前に行なっている処理
            ToolboxGame.SetUp.BuildFirstScene();

            //InSceneLoadingを生成
            UIManager.GetInstance().createInSceneLoading(false, false, true);

            //フェードアウトを開始してシーン遷移、終了後にLoading削除
            UIManager.GetInstance().CreatFadeClose( () => {
				UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(()=>{
					UIManager.GetInstance().DestroyView(UIManager.ViewScene.AreaSelect);
					UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario, null);
				}));
			});
        }
				
		#endregion 
		
		/// <summary>
		/// Every call uses the next tutorial data row, so popups must open in the same order as the
		/// data rows. Card touches are blocked until the popup closes. Closing by any button, or
		/// without a selection, ends the block, completes a current POPUP step and then runs
		/// onCloseAction.
		/// </summary>
		protected DialogBase CreateTutorialDialog(Action onCloseAction)
		{
			CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx();
			BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);
			BattlePlayer.PlayerBattleView.HideDetailPanel();

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			
			dialog.SetDepthAndSortingOrder(6, 1);
			
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			
			// Layer 24 and the depth and sorting values keep the popup and its contents above the
			// battle view. The same layer is applied to the prefab and its effects below.
			dialog.SetBackViewLayer(24);
			dialog.SetBackViewToNotCloseDialog();
			Action onCloseWindowAction = () => {
				canNotTouchVfx.End();
				ExecuteTutorialAction(TutorialAction.ActionType.POPUP);
				onCloseAction.Call();
			};
			EventDelegate closeAction = new EventDelegate(() => { onCloseWindowAction(); });
			dialog.SetButtonDelegate(closeAction, closeAction, closeAction);
			dialog.onCloseWithoutSelect += onCloseWindowAction;

			dialog.WindowSprite.gameObject.tag = "BattleUI";

			// For example, the third popup of a tutorial reads row index 2, and the counter then
			// becomes 3.
			TutorialData data = Data.Master.TutorialDictionary[TutorialNumber][TutorialPopupCount];
            TutorialPopupCount++;

            //タイトル
            dialog.SetTitleLabel(data.popup_title);

			// The prefab is chosen by the enum name, so a type B popup loads
			// "Prefab/UI/Tutorial/TutorialPopupTypeB".
			string path = string.Format("Prefab/UI/Tutorial/{0}", data.popup_type.ToString());
			GameMgr.GetIns().GetPrefabMgr().Load(path);
			NguiObjs NguiObject = NGUITools.AddChild( dialog.gameObject, GameMgr.GetIns().GetPrefabMgr().Get(path)).GetComponent<NguiObjs>();
			MotionUtils.SetLayerAll(dialog.gameObject, 24);
			
			Texture texture = null;
			
			if(data.popup_type != TutorialData.POPUP_TYPE.TutorialPopupTypeD)
			{
				dialog.SetSize(DialogBase.Size.M);
			
			    // The count is incremented before the path is built, so the first popup with an
			    // image uses _1, matching tipNo in LoadTutorialResources.
			    TutorialImageCount++;
				
				string imagePath = null;
				if (IsStoryTutorial)
				{
					imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
						string.Format("tutorial_how_to_class_{0}_{1}", TutorialNumber - REGULAR_TUTORIALS_COUNT, TutorialImageCount),
						Cute.ResourcesManager.AssetLoadPathType.StoryTutorial, true);	
				}
				else
				{
					imagePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(
						string.Format("tutorial_how_to_battle_{0}_{1}", TutorialNumber, TutorialImageCount),
						Cute.ResourcesManager.AssetLoadPathType.Tutorial, true);
				}

				texture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(imagePath, true);

				// effect_position holds two entries per effect, x then y, both parsed as ints. The
				// first effect uses entries 0 and 1 and the second uses entries 2 and 3. Entries
				// "120" and "-40" place the effect at (120, -40, -1) under the first texture. The
				// loop stops at the first empty path.
				int effect_position = 0;
				List<GameObject> EffectObjList = new List<GameObject>();
				for( int i = 0; i < data.effect_path.Count; i++ ) 
				{
					if( string.IsNullOrEmpty(data.effect_path[i])){ break; }
					
					Cute.ResourcesManager.AssetLoadPathType assetLoadPathType = IsStoryTutorial ? Cute.ResourcesManager.AssetLoadPathType.StoryTutorial : Cute.ResourcesManager.AssetLoadPathType.Tutorial;
					string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.effect_path[i], assetLoadPathType, true);
					
					GameObject effect = NGUITools.AddChild(NguiObject.textures[0].gameObject, Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(effectPath, true));
					effect.transform.localPosition = new Vector3( int.Parse(data.effect_position[effect_position++]), int.Parse(data.effect_position[effect_position++]), -1);
					effect.SetActive( true );
					MotionUtils.SetLayerAll(effect, 24);

					// Each renderer is moved to the "UI" sorting layer so the particles draw over
					// the popup window.
					Renderer[] childRenders = effect.GetComponentsInChildren<Renderer>();
					for( int j = 0; j < childRenders.Count(); j++ )
					{
						childRenders[j].sortingLayerName = "UI";
					}
					
					EffectObjList.Add(effect);
				}
				
				// The effects are reactivated only after the UI particle shader has been applied
				// to them.
				if(EffectObjList.Count > 0)
				{
					GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(EffectObjList, 
					() => {
						for(int i = 0; i < EffectObjList.Count; i++) 
						{
							EffectObjList[i].SetActive(true);
						}
				    }, false, false);
				}
			}
			else
			{
				dialog.SetSize(DialogBase.Size.S);
			}
			
			// Types A and C fill one texture and one label, B fills a texture and three labels,
			// and D fills only text. Type D's texture stays null and the popup uses the small
			// size.
			switch(data.popup_type)
			{
				case TutorialData.POPUP_TYPE.TutorialPopupTypeA:
					NguiObject.textures[0].mainTexture = texture;
					NguiObject.labels[0].text = data.text1;
					
				break;
				case TutorialData.POPUP_TYPE.TutorialPopupTypeB:
					NguiObject.textures[0].mainTexture = texture;
					NguiObject.labels[0].text = data.text1;
					NguiObject.labels[1].text = data.text2;
					NguiObject.labels[2].text = data.text3;
				break;
				case TutorialData.POPUP_TYPE.TutorialPopupTypeC:
					NguiObject.textures[0].mainTexture = texture;
					NguiObject.labels[0].text = data.text1;
					
				break;
				case TutorialData.POPUP_TYPE.TutorialPopupTypeD:
					NguiObject.labels[0].text = data.text1;
				break;
			}
			
			// Dispose reads _dialog to hide a popup that is still open, and the OnClose handler
			// clears it.
			_dialog = dialog;
			dialog.OnClose = () => _dialog = null;

			return dialog;
		}
		
		#region NiceAnimation
        /// <summary>
        /// Converts the battle-space position to UI space, starts the "nice" effect there and
        /// replays its alpha and scale tweens from the beginning, so a reused effect animates
        /// again.
        /// </summary>
        protected void DisplayNiceAnimation(Vector3 spawnPosition)
        {
            var uiPosition = ConvertBattleCameraToUICameraCoordinates(spawnPosition);
            
			GameObject niceEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_TUTORIAL_NICE_1, uiPosition, Quaternion.identity).GetGameObjIns();
			UILabel niceLabel = niceEffect.GetComponentInChildren<UILabel>();
			TweenAlpha alpha = niceLabel.GetComponent<TweenAlpha>();
			TweenScale scale = niceLabel.GetComponent<TweenScale>();
			
			niceLabel.text = Data.SystemText.Get("Common_0148");
			
			alpha.ResetToBeginning();
			alpha.PlayForward();
			scale.ResetToBeginning();
			scale.PlayForward();
        }
		#endregion 
		
		/// <summary>
		/// Maps through viewport space, so the point keeps the same fraction of the screen. A card
		/// at the centre of the battle view, viewport (0.5, 0.5), lands at the centre of the UI
		/// camera's view. The viewport z, the distance from the battle camera, is reused as the
		/// distance from the UI camera.
		/// </summary>
		Vector3 ConvertBattleCameraToUICameraCoordinates(Vector3 worldPosition)
		{
			var coordinatesInScreenSpace = worldPosition;
            coordinatesInScreenSpace = _battleCamera.Camera.WorldToViewportPoint(coordinatesInScreenSpace);
            coordinatesInScreenSpace = UIManager.GetInstance().getCamera().ViewportToWorldPoint(coordinatesInScreenSpace);
            return coordinatesInScreenSpace;
		}

		/// <summary>
		/// A WAIT step finishes as soon as it becomes current. Its vfx calls ExecuteTutorialAction
		/// for WAIT, which advances without reporting to the server.
		/// </summary>
		protected void SetUpWaitAction(TutorialAction TutorialAction)
		{
			TutorialAction.OnBecomeCurrentActionFunc += WaitActionVfx;
		}

		protected VfxBase WaitActionVfx()
		{
			var actionVfx = InstantVfx.Create(() =>
			{
				ExecuteTutorialAction(TutorialAction.ActionType.WAIT);
			});

			return actionVfx;
		}
		
		#region AnimationSetup
		/// <summary>
		/// Wires one drag step. Becoming current shows an arrow from card 1 to card 2 with drag
		/// text. Starting the drag swaps them for drop text, and cancelling restores them. Success
		/// clears everything and plays "nice" over the target, or over the source when there is no
		/// target. setupHandCardEvents picks card 1 rather than card 2 for the release finger.
		/// </summary>
		protected void SetUpArrowAnimationEvents(TutorialAction tutorialAction, bool setupHandCardEvents=false, EffectMgr.EffectType arrowType = EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1)
		{
			tutorialAction.OnBecomeCurrentAction += () => {
				ShowArrowAnimation (tutorialAction.targetCardObject1, tutorialAction.targetCardObject2, arrowType);
                ShowDragText(_dragAndDropAnchorRelativeOffsetInPlay);
            };
			
			tutorialAction.OnActionSuccess += () => {
				HideArrowAnimation(tutorialAction.targetCardObject1, arrowType);
				HideDragAndDropText();

                GameObject dragSource = tutorialAction.targetCardObject1;
                GameObject dragTarget = tutorialAction.targetCardObject2;
				Vector3 spawnPosition = dragTarget != null ? dragTarget.transform.position : dragSource.transform.position;
                DisplayNiceAnimation(spawnPosition);
			};

			tutorialAction.OnActionStart += () => {
				HideArrowAnimation(tutorialAction.targetCardObject1, arrowType);
				ShowDropText(_dragAndDropAnchorRelativeOffsetInPlay);
			};
			
			tutorialAction.OnActionCancel += () => {
				ShowArrowAnimation (tutorialAction.targetCardObject1, tutorialAction.targetCardObject2, arrowType);
                ShowDragText(_dragAndDropAnchorRelativeOffsetInPlay);
            };

			SetupFingerReleaseAnimationEvents(tutorialAction, setupHandCardEvents);
		}

		/// <summary>
		/// Shows the tap finger over card 1 when the step becomes current and hides all tap fingers
		/// on success. With playAfterCurrentAnimationEnds the finger is queued behind running vfx
		/// and shown only if this step is still current by then.
		/// </summary>
		protected void SetupFingerAnimationEvents(TutorialAction tutorialAction, float rotationAroundZ = 0, bool playAfterCurrentAnimationEnds = false)
		{
			System.Action setupAction;
			if (playAfterCurrentAnimationEnds)
			{
				setupAction = () => { 
					InstantVfx nextActionStartVfx = InstantVfx.Create(() => {
						if (tutorialAction == currentAction)
						{
							var uiPosition = ConvertBattleCameraToUICameraCoordinates(tutorialAction.targetCardObject1.transform.position);
							ShowFingerAnimation(uiPosition, rotationAroundZ);
						}
					});
					VfxMgr.RegisterSequentialVfx(nextActionStartVfx);	
				};
			}
			else
			{
				setupAction = () => { 
					var uiPosition = ConvertBattleCameraToUICameraCoordinates(tutorialAction.targetCardObject1.transform.position);
					ShowFingerAnimation(uiPosition, rotationAroundZ);
				};
			}

			tutorialAction.OnBecomeCurrentAction += setupAction;
			tutorialAction.OnActionSuccess += HideFingerAnimation;
		}
		
		// ドラッグ開始時のフィンガー表示に TouchControl.OnDragStart も使うので指定可能に
		protected void SetupFingerAnimationEvents(TutorialAction tutorialAction, Func<GameObject> getObjectToFollow, bool isFingerOverUI = false)
		{
			int layer = isFingerOverUI ? tapEffectUILayer : tapEffectBattleLayer;
			SetupFingerAnimationEventsSetLayer(tutorialAction, getObjectToFollow, layer);
		}
		
		/// <summary>
		/// Both layers are assigned in the constructor from the "SystemUI" and "Loading" layer
		/// names.
		/// </summary>
		private readonly int tapEffectUILayer;
		private readonly int tapEffectBattleLayer;
		
		// レイヤー指定可能に
		protected void SetupFingerAnimationEventsSetLayer(TutorialAction tutorialAction, Func<GameObject> getObjectToFollow, int layer)
		{
			tutorialAction.OnBecomeCurrentAction += () => 
			{
				Effect effect = ShowFingerAnimation(getObjectToFollow());
				if (effect == null)
				{
					return;
				}
				
				UIManager.GetInstance().SetLayerRecursive(effect.gameObject.transform, layer);
			};
				
			tutorialAction.OnActionSuccess += () => 
			{
				Effect effect = HideFingerAnimation(getObjectToFollow());
				UIManager.GetInstance().SetLayerRecursive(effect.gameObject.transform, tapEffectBattleLayer);
			};
		}

		/// <summary>
		/// Shows the release finger while a drag is in progress and hides it on success or cancel.
		/// The followed object is read from the step each time an event fires.
		/// </summary>
		protected void SetupFingerReleaseAnimationEvents(TutorialAction tutorialAction, bool useTargetCard1)
		{
			Func<GameObject> getObjectToFollow;
			if(useTargetCard1)
			{
				getObjectToFollow = () => tutorialAction.targetCardObject1;
			}
			else
			{
				getObjectToFollow = () => tutorialAction.targetCardObject2;
			}
			tutorialAction.OnActionStart += () => ShowFingerReleaseAnimation(getObjectToFollow());
			tutorialAction.OnActionSuccess += () => HideFingerReleaseAnimation(getObjectToFollow());
			tutorialAction.OnActionCancel += () => HideFingerReleaseAnimation(getObjectToFollow());
		}
		#endregion //AnimationSetup

		#region Show/Hide Guide Animation
		/// <summary>
		/// Any arrow of the same type already on the source is stopped first, so the repeated show
		/// after a cancel replaces it instead of stacking a second one.
		/// </summary>
		protected void ShowArrowAnimation(GameObject fromObject, GameObject toObject = null, EffectMgr.EffectType arrowtype = EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1)
		{
			if (wasTutorialMissionFailed)
			{
				return;
			}

			GameMgr.GetIns().GetEffectMgr().StopBuff(arrowtype, fromObject);
			Effect arrow = GameMgr.GetIns().GetEffectMgr().StartBuffLookAt(arrowtype, fromObject, toObject);
			
			AddTutorialEffectToList(arrow);
		}
		
		protected void HideArrowAnimation(GameObject targetObject, EffectMgr.EffectType arrowtype = EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1)
		{
			GameMgr.GetIns().GetEffectMgr().StopBuff(arrowtype, targetObject);
		}

		/// <summary>
		/// Places the tap finger at a fixed position and rotation, as opposed to the overload
		/// below, which attaches it to an object.
		/// </summary>
		protected void ShowFingerAnimation(Vector3 spawnPosition, float rotationAroundZ)
		{
			if (wasTutorialMissionFailed)
			{
				return;
			}

			Effect finger = GameMgr.GetIns().GetEffectMgr().Start (EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, spawnPosition, Quaternion.Euler(0, 0, rotationAroundZ));
			AddTutorialEffectToList(finger);
		}
		
		protected Effect ShowFingerAnimation(GameObject objectToFollow)
		{
			if (wasTutorialMissionFailed)
			{
				return null;
			}

			Effect finger = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, objectToFollow);
			AddTutorialEffectToList(finger);
			return finger;
		}
		
		/// <summary>
		/// The finger is offset up and left from the end-turn button and rotated 225 degrees to
		/// point at it.
		/// </summary>
		protected void ShowFingerAnimationOnTurnEndButton()
        {
            ShowFingerAnimation(BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetBtnPosition() + tapEffectOffsetFromTurnEndButton, 225f);
        }

		/// <summary>
		/// Stops every tap finger of this type, while the overload below stops only the one
		/// attached to a given object.
		/// </summary>
		protected void HideFingerAnimation()
		{
			GameMgr.GetIns().GetEffectMgr().Stop (EffectMgr.EffectType.CMN_TUTORIAL_TAP_1);
		}
		
		protected Effect HideFingerAnimation(GameObject objectBeingFollowed)
		{
			return GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, objectBeingFollowed);
		}
		
		protected void ShowFingerReleaseAnimation(Vector3 spawnPosition)
		{
			if (wasTutorialMissionFailed)
			{
				return;
			}

			Effect finger = GameMgr.GetIns().GetEffectMgr().Start (EffectMgr.EffectType.CMN_TUTORIAL_TAP_2, spawnPosition);
			AddTutorialEffectToList(finger);
		}
		
		protected void ShowFingerReleaseAnimation(GameObject objectToFollow)
		{
			if (wasTutorialMissionFailed)
			{
				return;
			}

			Effect finger = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_2, objectToFollow);
			AddTutorialEffectToList(finger);
		}

		protected void HideFingerReleaseAnimation()
		{
			GameMgr.GetIns().GetEffectMgr().Stop (EffectMgr.EffectType.CMN_TUTORIAL_TAP_2);
		}
		
		protected void HideFingerReleaseAnimation(GameObject objectBeingFollowed)
		{
			GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_TUTORIAL_TAP_2, objectBeingFollowed);
		}
        #endregion

        #region Drag/Drop Text
        /// <summary>
        /// The anchor offsets are fractions of the anchor area: slightly up and right during play,
        /// and up and left during mulligan.
        /// </summary>
        private readonly Vector2 _dragAndDropAnchorRelativeOffsetInPlay = new Vector2(0.2f, 0.16f);
        private readonly Vector2 _dragAndDropAnchorRelativeOffsetMulligan = new Vector2(-0.25f, 0.25f);
        /// <summary>
        /// The channel values are divided by 255 to convert 0–255 colour values to Unity's 0–1
        /// range.
        /// </summary>
        private readonly Color _dragTextTopGradientColor = new Color(1, 248.0f/255.0f, 224.0f/255.0f);
		private readonly Color _dragTextBottomGradientColor = new Color(224.0f/255.0f, 208.0f/255.0f, 128.0f/255.0f);
		private readonly Color _dropTextTopGradientColor = new Color(1, 226.0f/255.0f, 67.0f/255.0f);
        private readonly Color _dropTextBottomGradientColor = new Color(1, 164.0f/255.0f, 67.0f/255.0f);

        private GameObject _dragAndDropObject;
        private UIAnchor _dragAndDropAnchor;
        private UILabel _dragAndDropLabel;

        private void ShowDragText(Vector2 relativeOffsetFromAnchor)
        {
            if (wasTutorialMissionFailed)
            {
                return;
            }

            ShowDragAndDropText(relativeOffsetFromAnchor, "Common_0152", _dragTextTopGradientColor, _dragTextBottomGradientColor);
        }
        
        private void ShowDropText(Vector2 relativeOffsetFromAnchor)
        {
            if (wasTutorialMissionFailed)
            {
                return;
            }

			ShowDragAndDropText(relativeOffsetFromAnchor, "Common_0153", _dropTextTopGradientColor, _dropTextBottomGradientColor);
        }

        private void HideDragAndDropText()
        {				
			_dragAndDropObject.SetActive (false);
		}

        /// <summary>
        /// If the text lookup returns the ID itself, the label is left blank rather than showing
        /// the raw ID.
        /// </summary>
        private void ShowDragAndDropText(Vector2 relativeOffsetFromAnchor, string textID, Color topGradient, Color bottomGradient)
        {
            string dropText = Data.SystemText.Get(textID);
            
            if (string.Equals(dropText, textID))
			{
				dropText = string.Empty;
			}

            _dragAndDropAnchor.relativeOffset = relativeOffsetFromAnchor;
            _dragAndDropLabel.text = dropText;
            _dragAndDropLabel.gradientTop = topGradient;
            _dragAndDropLabel.gradientBottom = bottomGradient;
            _dragAndDropObject.SetActive(true);
        }
        #endregion //Drag/Drop Text
		
		#region Skill Target Select
		/// <summary>
		/// The skip button is disabled while a spell target is being chosen and re-enabled once the
		/// step succeeds. The finger shows immediately over card 1.
		/// </summary>
		protected void SetupSpellSelectEvents(TutorialAction tutorialAction)
        {
            tutorialAction.OnBecomeCurrentAction += () => TutoSkipBtn.isEnabled = false;
            tutorialAction.OnActionSuccess += () => TutoSkipBtn.isEnabled = true;
            SetupFingerAnimationEvents(tutorialAction, 0, false);
        }
		#endregion //Skill Target Select

		#region Evolve
        /// <summary>
        /// Queues three steps for the given card: open its detail, open the evolve confirmation,
        /// and confirm. The skip button stays disabled from the first step until the confirmation
        /// succeeds. A single touch blocker starts when the detail opens and ends after confirming.
        /// Until then forceEvolutionConfirm and IsPossibleToClose keep the player on the
        /// confirmation path.
        /// </summary>
        protected void SetupEvolveFromDetailPanelEventChain(CustomQueue<TutorialAction> turnActions, int cardID)
        {
			CanNotTouchCardVfx canNotTouchCardVfx = new CanNotTouchCardVfx();

            // Hold card in hand to open detail panel
            TutorialAction detailAction = turnActions.Enqueue(new TutorialAction(TutorialAction.ActionType.OPEN_DETAIL, cardID));
			SetupFingerAnimationEvents(detailAction, 0, true);
            
            // Card detail panel opens
            detailAction.OnBecomeCurrentAction += () => 
			{
                // The panel is hidden as the step begins so that it opens fresh when the player
                // holds the card.
                DetailMgr.DetailPanelControl.Hide(); // hide for transition
                TutoSkipBtn.isEnabled = false;
            };
			
            detailAction.OnActionSuccess += () =>
			{
				BattleMgrBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);
                DetailMgr.DetailPanelControl.forceEvolutionConfirm = true;
            };

            // Open evolution confirmation
            TutorialAction openEvolveDialogueAction = turnActions.Enqueue(new TutorialAction(TutorialAction.ActionType.EVOLVE_OPEN_DIALOGUE, cardID));
			SetupFingerAnimationEvents(openEvolveDialogueAction, () => DetailMgr.DetailPanelControl.EvolveButton.gameObject);

			openEvolveDialogueAction.OnActionSuccess += () =>
			{
				DetailMgr.DetailPanelControl._evolutionConfirmation.IsPossibleToClose = false;
                DetailMgr.DetailPanelControl.forceEvolutionConfirm = false;
			};
            
            // Confirm evolution
            TutorialAction confirmEvolveAction = turnActions.Enqueue(new TutorialAction(TutorialAction.ActionType.EVOLVE, cardID));
			// The finger uses the "Loading" layer, the same layer as the battle tap effects.
			SetupFingerAnimationEventsSetLayer(confirmEvolveAction, () => DetailMgr.DetailPanelControl._evolutionConfirmation.ConfirmationButton, LayerMask.NameToLayer("Loading"));
			
			confirmEvolveAction.OnActionSuccess += () =>
			{
				TutoSkipBtn.isEnabled = true;
				canNotTouchCardVfx.End();

				DetailMgr.DetailPanelControl._evolutionConfirmation.IsPossibleToClose = true;
			};
        }

		/// <summary>
		/// Like the arrow setup, but the arrow runs from the player's EP icon to card 1, and the
		/// release finger follows card 1.
		/// </summary>
		protected void SetupEvolveDragArrowEvents(TutorialAction tutorialAction)
		{
			tutorialAction.OnBecomeCurrentAction += () => { 
                ShowArrowAnimation(BattlePlayer.BattleView.EpIcon, tutorialAction.targetCardObject1);
                ShowDragText(_dragAndDropAnchorRelativeOffsetInPlay);
            };
			
			tutorialAction.OnActionSuccess += () => {
				HideArrowAnimation (BattlePlayer.BattleView.EpIcon);
				HideDragAndDropText();
				DisplayNiceAnimation(tutorialAction.targetCardObject1.transform.position);
			};

			tutorialAction.OnActionStart += () =>
			{
				HideArrowAnimation (BattlePlayer.BattleView.EpIcon);
				ShowDropText(_dragAndDropAnchorRelativeOffsetInPlay);
			};
			
			tutorialAction.OnActionCancel += () => {
				ShowArrowAnimation (BattlePlayer.BattleView.EpIcon, tutorialAction.targetCardObject1);
                ShowDragText(_dragAndDropAnchorRelativeOffsetInPlay);
            };

			SetupFingerReleaseAnimationEvents(tutorialAction, true);
		}
		#endregion
		
		#region Mulligan
		/// <summary>
		/// Mulligan drag guide, using arrow type CMN_TUTORIAL_DRAG_2 and the mulligan text offset.
		/// When the drag starts, a release finger is placed one eighth of the way from the abandon
		/// zone's corner 0 toward corner 3. Success also clears that finger.
		/// </summary>
		protected void SetupMulliganDragArrowEvents(TutorialAction tutorialAction)
		{
			tutorialAction.OnBecomeCurrentAction += () => {
                ShowArrowAnimation(tutorialAction.targetCardObject1, null, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
                ShowDragText(_dragAndDropAnchorRelativeOffsetMulligan);
            };
			
			tutorialAction.OnActionSuccess += () => {
				HideArrowAnimation(tutorialAction.targetCardObject1, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
				HideDragAndDropText();
				HideFingerReleaseAnimation();
				DisplayNiceAnimation(tutorialAction.targetCardObject1.transform.position);
			};

			tutorialAction.OnActionStart += () => {
				HideArrowAnimation(tutorialAction.targetCardObject1, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
				ShowDropText(_dragAndDropAnchorRelativeOffsetMulligan);
				
				var abandonZone = MulliganMgr.GetMulliganInfo().GetAbandonZonePlayer();
				var offset = (abandonZone.worldCorners[3] - abandonZone.worldCorners[0]) * 0.125f;
				ShowFingerReleaseAnimation(abandonZone.worldCorners[0] + offset);
			};
			
			tutorialAction.OnActionCancel += () => {
				HideFingerReleaseAnimation();
				ShowArrowAnimation(tutorialAction.targetCardObject1, tutorialAction.targetCardObject2, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
                ShowDragText(_dragAndDropAnchorRelativeOffsetMulligan);
            };
		}

		private readonly Vector3 tapEffectOffsetFromTurnEndButton = new Vector3(-0.1f, 0.1f, 0);
		private readonly Vector3 tapEffectOffsetFromMulliganSubmitButton = new Vector3(-0.075f, 0.075f, 0);
		/// <summary>
		/// The tap finger is offset from the submit button in battle space, converted to UI space,
		/// and rotated 225 degrees. Success hides every tap finger.
		/// </summary>
		protected void SetupMulliganSubmitEvents(TutorialAction tutorialAction)
		{
			tutorialAction.OnBecomeCurrentAction += () => {
				UIButton submitBtn = MulliganMgr.GetMulliganInfo().SubmitBtn;
				Vector3 spawnPosition = ConvertBattleCameraToUICameraCoordinates(submitBtn.transform.position + tapEffectOffsetFromMulliganSubmitButton);
				ShowFingerAnimation(spawnPosition, 225);
				
			};

			tutorialAction.OnActionSuccess += () => {
				HideFingerAnimation();
			};
		}
		#endregion //Mulligan
		
		#region ActionEvents
		/// <summary>
		/// An event whose type does not match the current step is ignored and returns an empty vfx.
		/// A match fires success handlers, reports non-WAIT steps and moves on. The result is the
		/// next step's become-current vfx, which hook callers feed back into the battle's vfx flow.
		/// </summary>
		protected VfxBase ExecuteTutorialAction(TutorialAction.ActionType actionType)
		{
			if (currentAction == null || currentAction.actionType != actionType)
			{ 
				return NullVfx.GetInstance();
			}

			currentAction.OnActionSuccess.Call();

			if (currentAction.actionType != TutorialAction.ActionType.WAIT)
			{
				ReportSuccessfulActionToServer();	
			}

			return GetNextTutorialAction();
		}

		/// <summary>
		/// Replays of the tutorial send nothing and leave the counter unchanged. Otherwise the
		/// first reported step is sent as (TutorialNumber, 1), the next as (TutorialNumber, 2), and
		/// so on.
		/// </summary>
		protected virtual void ReportSuccessfulActionToServer()
		{
			if (AreaSelectUI.AREASELECT_MODE == AreaSelectUI.AreaSelectMode.TutorialReplay)
			{
				return;
			}
			
			ReportSuccessfulActionToServer(TutorialNumber, currentActionNumber);
			currentActionNumber++;
		}
		private int currentActionNumber = 1;
		
		/// <summary>
		/// Sends the progress report without result or failure callbacks, so the battle does not
		/// wait for it.
		/// </summary>
		public static void ReportSuccessfulActionToServer(int tutorialStep, int actionNumber)
		{
			TutorialUpdateActionTask task = new TutorialUpdateActionTask();
			task.SetParameter(tutorialStep, actionNumber);
			BattleCoroutine.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null, null, null, true, false, false));
		}

		/// <summary>
		/// Dequeues this turn's script, makes its first step current and locks the end-turn button.
		/// GetNextTutorialAction unlocks it once the turn's steps run out. When no scripted turns
		/// remain, currentTurnActions becomes null.
		/// </summary>
		public virtual void SetupNextTurnActions()
		{	
			if(playerActions.Any())
			{
				currentTurnActions = playerActions.Dequeue();
				GetNextTutorialAction();

				TurnEndButtonUI endButton = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
				endButton._isButtonForcedOff = true; // Need this to disable 3D touches
				endButton.DisableButton();
			}
			else
			{
				currentTurnActions = null;
			}
		}

		/// <summary>
		/// currentTurnActions must be non-null here. When the turn's steps run out, the end-turn
		/// button is re-enabled only if more scripted turns remain and the tutorial has not failed.
		/// After the last scripted turn has been dequeued, this method does not re-enable the
		/// button.
		/// </summary>
		protected virtual VfxBase GetNextTutorialAction()
		{
			currentAction = currentTurnActions.GetNextAction();
			
			if (currentAction != null)
			{
				currentAction.OnBecomeCurrentAction.Call();
				return currentAction.OnBecomeCurrentActionFunc.GetAllFuncVfxResults();
			}
			
			if (playerActions.Any() && !wasTutorialMissionFailed)
			{
				TurnEndButtonUI endButton = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
				endButton._isButtonForcedOff = false; // Re-enable 3D touches for end turn button
				endButton.EnableButton();
				
				// Reevaluate whether the button should glow for the new turn. 
				BattlePlayer.PlayerBattleView.UpdateTurnEndPulseEffect();
			}
			
			return NullVfx.GetInstance();
		}
		#endregion //ActionEvents

		#region EventSetup
		/// <summary>
		/// Connects gameplay hooks to the scripted steps. Player turn start loads the next turn's
		/// script. Card drag, lock-on and evolve focus events map to start and cancel
		/// notifications. Each hook for a completed action calls ExecuteTutorialAction with its
		/// step type.
		/// </summary>
		protected virtual void SetupTutorialActionEvents()
		{
			BattlePlayer.OnTurnStartBeforeDraw += (SkillProcessor skillProcessor) =>
			{
				SetupNextTurnActions();
				return NullVfx.GetInstance();
			};

			BattlePlayer.PlayerBattleView.OnStartMoveCard += () => {
				if(currentAction != null && currentAction.actionType == TutorialAction.ActionType.PLAY)
				{
					currentAction.OnActionStart.Call();
				}
			};

			BattlePlayer.PlayerBattleView.OnCancelMoveCard += () => {
				if(currentAction != null && currentAction.actionType == TutorialAction.ActionType.PLAY)
				{
					currentAction.OnActionCancel.Call();
				}
			};

			BattlePlayer.PlayerBattleView.OnLockOn += () => {
				if(currentAction != null && currentAction.actionType == TutorialAction.ActionType.SELECT_ENEMY)
				{
					currentAction.OnActionStart.Call();
				}
			};
			
			// A cancel counts only when the released target is the scripted target card and the
			// enemy leader is still alive.
			BattlePlayer.PlayerBattleView.OnReleaseLockOn += () => {
				if(currentAction != null &&
                   currentAction.actionType == TutorialAction.ActionType.SELECT_ENEMY &&
                   BattlePlayer.PlayerBattleView.m_CurrentTarget != null &&
                   BattlePlayer.PlayerBattleView.m_CurrentTarget.BattleCardView.GameObject == currentAction.targetCardObject2 &&
                   !BattleEnemy.Class.IsDead)
				{
					currentAction.OnActionCancel.Call();
				}
			};

			TouchControl.OnEvolveFocus += () => {
				if (currentAction != null && currentAction.actionType == TutorialAction.ActionType.EVOLVE_DRAG)
				{
					currentAction.OnActionStart.Call();
				}
			};
			
			TouchControl.OnEvolveUnfocus += () => {
				if (currentAction != null && currentAction.actionType == TutorialAction.ActionType.EVOLVE_DRAG)
				{
					currentAction.OnActionCancel.Call();
				}
			};
			
			TouchControl.OnAfterEvolveDragSelect += () => {
				return ExecuteTutorialAction(TutorialAction.ActionType.EVOLVE_DRAG);
			};

			OperateMgr.OnPlayerAttack += (attackCard, targetCard) => {
				return ExecuteTutorialAction(TutorialAction.ActionType.ATTACK);
			};

			OperateMgr.OnPlayerSetCard += () => {
				return ExecuteTutorialAction(TutorialAction.ActionType.PLAY);
			};

			BattlePlayer.PlayerBattleView.OnOpenEvolveDialoguePanel += () => 
			{
				ExecuteTutorialAction(TutorialAction.ActionType.EVOLVE_OPEN_DIALOGUE);
			};

			OperateMgr.OnPlayerEvolve += () =>
			{
				return ExecuteTutorialAction(TutorialAction.ActionType.EVOLVE);
			};

			// EVOLVE can be completed either by the evolve operation itself or by the start of an
			// evolve skill's target selection.
			TouchControl.OnStartEvolveSkillTargetSelect += () => {
				return ExecuteTutorialAction(TutorialAction.ActionType.EVOLVE);
			};

			OperateMgr.OnPlayerBattleCardSelect += () => {
				// Arguments are evaluated left to right. SELECT_SELF is checked first, and if it
				// succeeds, the SELECT_ENEMY check runs against the step that follows it.
				return ParallelVfxPlayer.Create(ExecuteTutorialAction(TutorialAction.ActionType.SELECT_SELF), ExecuteTutorialAction(TutorialAction.ActionType.SELECT_ENEMY));
			};

			BattlePlayer.PlayerBattleView.OnOpenDetailPanel += () => 
			{
				ExecuteTutorialAction(TutorialAction.ActionType.OPEN_DETAIL);
			};
		}
		
		protected virtual void SetupTutorialInstantEndTurnConditions(System.Action baseFunctionCall)
		{
			// The turn can end instantly only when no scripted step is pending.
			BattlePlayer.PlayerBattleView.OnCheckImmediateTurnEnd += () => currentAction == null;
		}
		#endregion //EventSetup

		#region SetupBattle
		/// <summary>
		/// Builds the subclass's starting hands outside the normal draw. Player cards show their
		/// hand info and enemy cards get a card-number label. All creation vfx run in parallel.
		/// </summary>
		public VfxBase SetupInitialHandVfx()
		{
			List<int> initialPlayerHand = CreateInitialPlayerHand();
			List<int> initialEnemyHand = CreateInitialEnemyHand();
			
			var initialHandCreationVfx = ParallelVfxPlayer.Create();
			foreach(int cardID in initialPlayerHand)
			{
				VfxWith<BattleCardBase> initialPlayerCardVfx = CreateInitialHandCard(cardID, BattlePlayer);
				initialHandCreationVfx.Register(initialPlayerCardVfx.Value.BattleCardView.ShowHandCardInfo());
				initialHandCreationVfx.Register(initialPlayerCardVfx.Vfx);
			}
			
			foreach(int cardID in initialEnemyHand)
			{
				VfxWith<BattleCardBase> initialEnemyCardVfx = CreateInitialHandCard(cardID, BattleEnemy);
				initialHandCreationVfx.Register(new ShowCardNumberLabelVfx(initialEnemyCardVfx.Value.BattleCardView, false));
				initialHandCreationVfx.Register(initialEnemyCardVfx.Vfx);
			}
			
			return initialHandCreationVfx;
		}
		
		/// <summary>
		/// Creates the card with placeholder -1 index values, activates its view, adds it to the
		/// owner's hand list and attaches the view to the hand. The view is added with a 0.01
		/// value.
		/// </summary>
		private VfxWith<BattleCardBase> CreateInitialHandCard(int cardID, BattlePlayerBase battlePlayerBase)
		{
			VfxWith<BattleCardBase> cardVfx = CreateBattleCardWithGameObject(
				new CardCreateInfo(cardID, battlePlayerBase.IsPlayer), new IndexInfo(-1, -1, false, -1));
			BattleCardBase cardObject = cardVfx.Value;

			BattleCardView cardView = cardVfx.Value.BattleCardView;
			cardView.GameObject.SetActive(true);
			battlePlayerBase.HandCardList.Add(cardObject);
			
			battlePlayerBase.BattleView.HandControl.AttachCardView(cardView);
			battlePlayerBase.BattleView.HandView.AddCardToView(cardView, 0.01f);
			return cardVfx;
		}

		/// <summary>
		/// The default starting hand is empty, and subclasses override it to deal scripted cards.
		/// </summary>
		protected virtual List<int> CreateInitialPlayerHand()
		{
			return new List<int>();
		}

		protected virtual List<int> CreateInitialEnemyHand()
		{
			return new List<int>();
		}
		
		protected virtual Queue<TutorialSingleTurnActions> CreatePlayerActions()
		{
			return new Queue<TutorialSingleTurnActions>();
		}
		
		protected virtual Queue<TutorialSingleTurnActions> CreateEnemyActions()
		{
			return new Queue<TutorialSingleTurnActions>();
		}
		
		/// <summary>
		/// Player data is set and loaded before enemy data. The enemy class ID is written to
		/// AreaSelectUI before LoadEnemy runs.
		/// </summary>
		protected virtual void InitializeDeck()
		{
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			
			List<int> playerDeck = CreatePlayerDeck();
			dataMgr.SetCurrentDeckData(playerDeck);
			dataMgr.SetPlayerCharaId(PlayerCharaID);
			dataMgr.Load();
			
			List<int> enemyDeck = CreateEnemyDeck();
			dataMgr.SetCurrentEnemyDeckData(enemyDeck);
			dataMgr.SetEnemyCharaId(EnemyCharaID);
			AreaSelectUI._selectStoryEnemyClassId = EnemyClassID;
			dataMgr.LoadEnemy();
		}

		protected abstract List<int> CreatePlayerDeck();
		protected abstract List<int> CreateEnemyDeck();
		#endregion //SetupBattle
		
		#region DataStructures
		/// <summary>
		/// Enqueue returns the item it added, so a caller can create a step, queue it and attach
		/// handlers in one expression, as SetupEvolveFromDetailPanelEventChain does.
		/// </summary>
		protected class CustomQueue<T>
		{
			public Queue<T> Queue { get; private set; }

			public CustomQueue()
			{
				Queue = new Queue<T>();
			}

			public T Enqueue(T item)
			{
				Queue.Enqueue(item);
				return item;
			}
		}
		#endregion
}
} // Wizard
