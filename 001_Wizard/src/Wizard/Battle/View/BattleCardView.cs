/*
 * Builds and drives the visual side of one battle card. The constructor copies everything from a
 * BuildInfo, adds a CriAtomSource to the card's GameObject, creates the hand and in-play
 * frame-effect controllers, and starts with the Simple hand-cost view. LoadResource registers
 * battle effects in a ParallelVfxPlayer, and UnloadResource decrements the same paths' reference
 * counts, but only after a load has happened. Child objects are tracked by name and parented under
 * the template's CardWrapObjTemp, and a separate reservation list of names is cleared whenever a
 * name is attached or detached. Several display methods hand their work to InstantVfx.Create as a
 * lambda instead of doing it at call time; ShowHandCardInfo uses this to create the hand parameter
 * panel lazily and then re-choose the cost view.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Resource;

using Wizard.Battle.View;
using Wizard.Battle;
using Wizard;

namespace Wizard.Battle.View
{
	/// <summary>
	/// バトルカードビュー
	/// </summary>
	public class BattleCardView : IBattleCardView
	{
		/** 能力値ボードオブジェクト名 */
		public const string SPELL_BOOST_COUNT_OBJECT_NAME = "SpellBoostCount";

		public bool playVoiceOnDeath;

		/**
		 * 矢印が強制的にOFF状態かどうか。
		 */
		public bool areArrowsForcedOff;

		public bool isHiddenFromHandView;
		public bool isHiddenFromInPlayView;

		/// <summary>
		/// Read only by UpdateMovability, where it combines with admin watch and an enemy-owned
		/// card to leave the frame effect untouched.
		/// </summary>
		public bool isHideFrameEffect;

		/**
		 * カードが再生キューに入ったかどうかのフラグ。
		 * 必ず1回だけ入るはずなので、入った直後にチェックする式を入れて入るのを1回にしている。
		 * こうするとき、カードが移譲されないとか、BattleCardView が作り直されないようにする必要がある。
		 */
		public bool _hasCardEnteredPlayQueue;
		/**
		 * カード本体が再生キューに完全に入ったかどうかのフラグ。
		 * Avatar が独立して再生キューに入り、情報付加発動のとき複数回入るのを防ぐためのもの。
		 */
		public bool _isCardQueuedToBePlayed;

		/// <summary>
		/// Built by the virtual CreateAttackTargetSelectInfo in the constructor; ResetCardView
		/// empties its queue of attack pairs.
		/// </summary>
		public BattleCardView.AttackTargetSelectInfo _attackTargetSelectInfo;
		protected readonly IBattleResourceMgr _resourceMgr;
		/// <summary>
		/// These delegates come from BuildInfo and are invoked on each use, so they reflect the
		/// state at call time rather than at construction.
		/// </summary>
		private Func<bool> GetIsTouchable;
		private Func<bool> GetIsMovable;

		/// <summary>
		/// Passed on to every cost view made by CreateHandCostView.
		/// </summary>
		private Func<bool> GetIsFixedUseEnable;
		private Func<bool> GetIsActionCard;

		/// <summary>
		/// Stays null until InitializeAttachedObjectDictionary runs at the end of the constructor;
		/// every lookup treats null as empty, and AttachChild then reparents without recording.
		/// </summary>
		private Dictionary<string, GameObject> _attachedObjectDictionary;

		/// <summary>
		/// Added in SetupVoiceObject, so the constructor must assign GameObject before calling it.
		/// </summary>
		private CriAtomSource m_criAtomSource;

		protected HandParameter _handParameter;

		/// <summary>
		/// Names here are unique because ReserveAttachChild checks before adding; AttachChild and
		/// DetachChild both remove the name.
		/// </summary>
		private readonly List<string> _attachReserveList = new List<string>();

		public Coroutine _inPlayRearrangeCoroutine;

		public InPlayCardFrameEffectControl _inPlayFrameEffect;
		private HandCardFrameEffectControl _handFrameEffect;

		/// <summary>
		/// Kept in step with _currentCostViewType by UpdateCostViewStrategy; the constructor's
		/// initial Simple view is created without OnEnter.
		/// </summary>
		private IHandCostView _costViewStrategy;
		private HandCostViewType _currentCostViewType;

		public Coroutine _waitUntilCardIsInQueueCoroutine;

		/// <summary>
		/// Applied as local values after the panel is attached, so they are relative to
		/// CardWrapObjTemp.
		/// </summary>
		private static readonly Vector3 HANDPARAMETER_POS = new Vector3(-27.65f, 18.7f, -0.1f);
		private static readonly Quaternion HANDPARAMETER_ROT = Quaternion.identity;
		private static readonly Vector3 HANDPARAMETER_SCALE = new Vector3(0.35f, 0.35f, 0.35f);

		/// <summary>
		/// ResetTemplate restores the life and attack labels to this scale.
		/// </summary>
		public static readonly Vector3 LABEL_SCALE_DEFAULT = new Vector3(0.07f, 0.07f, 0.07f);

		/// <summary>
		/// カードのビルド用情報クラス
		/// </summary>
		public class BuildInfo
		{
			public IReadOnlyBattleCardInfo cardInfo;
			public BattlePlayerReadOnlyInfoPair _playerInfoPair;
			public GameObject gameObject;
			public BattleCamera battleCamera;
			public BackGroundBase backGround;
			public IBattleResourceMgr resourceMgr;
			public Func<bool> getIsTouchable;
			public Func<bool> getIsMovable;
			/// <summary>
			/// Exposed to callers as the GetIsOnMove property.
			/// </summary>
			public Func<bool> getIsOnMove;
			public Func<bool> getIsFixedUseEnable;
			public Func<bool> getIsActionCard;
			/// <summary>
			/// These two only reach the in-play frame-effect control built by
			/// CreateInPlayCardFrameEffectControl.
			/// </summary>
			public Func<bool> _getIsAbleToAttack;
			public Func<bool> _getIsUnableToAttackClass;
			/// <summary>
			/// Handed to HandCardFrameEffectControl.
			/// </summary>
			public Func<HandCardFrameEffectType> getHandCardFrameEffectType;

			/// <summary>
			/// Only copies references; a null delegate fails only when the view invokes it.
			/// </summary>
			public BuildInfo(
				IReadOnlyBattleCardInfo cardInfo,
				BattlePlayerReadOnlyInfoPair playerInfoPair,
				GameObject gameObject,
				BattleCamera battleCamera,
				BackGroundBase backGround,
				IBattleResourceMgr resourceMgr,
				Func<bool> getIsTouchable,
				Func<bool> getIsMovable,
				Func<bool> getIsOnMove,
				Func<bool> getIsFixedUseEnable,
				Func<bool> getIsActionCard,
				Func<bool> getIsAbleToAttack,
				Func<bool> getIsUnableToAttackClass,
				Func<HandCardFrameEffectType> getHandCardFrameEffectType)
			{
				this.cardInfo = cardInfo;
				_playerInfoPair = playerInfoPair;
				this.gameObject = gameObject;
				this.battleCamera = battleCamera;
				this.backGround = backGround;
				this.resourceMgr = resourceMgr;
				this.getIsTouchable = getIsTouchable;
				this.getIsMovable = getIsMovable;
				this.getIsOnMove = getIsOnMove;
				this.getIsFixedUseEnable = getIsFixedUseEnable;
				this.getIsActionCard = getIsActionCard;
				_getIsAbleToAttack = getIsAbleToAttack;
				_getIsUnableToAttackClass = getIsUnableToAttackClass;
				this.getHandCardFrameEffectType = getHandCardFrameEffectType;
			}
		}

		/// <summary>
		/// Tracks a card's involvement in attack selection: a queue of attack pairs and a counter
		/// that suspends targeting movement.
		/// </summary>
		public class AttackTargetSelectInfo
		{
			/// <summary>
			/// The front of the queue is the current pair.
			/// </summary>
			public readonly Queue<AttackSelectControl.AttackPair> _attackPairsCardIsInvolvedIn;
			public bool _isBeingSelectedInAttack;

			/// <summary>
			/// Incremented per DisableAttackTargettingMovement call and decremented by the returned
			/// release action.
			/// </summary>
			private int _uneffectedByAttackTargettingCount;

			public AttackTargetSelectInfo()
			{
				_attackPairsCardIsInvolvedIn = new Queue<AttackSelectControl.AttackPair>();
				_isBeingSelectedInAttack = false;
				_uneffectedByAttackTargettingCount = 0;
			}

			/// <summary>
			/// Returns null when the queue is empty, instead of letting Peek throw.
			/// </summary>
			public AttackSelectControl.AttackPair CurrentAttackPairCardIsInvolvedIn => 0 < _attackPairsCardIsInvolvedIn.Count ? _attackPairsCardIsInvolvedIn.Peek() : null;
			public bool IsCardInvolvedInAttack => _attackPairsCardIsInvolvedIn.Any();
			public bool IsUneffectedByAttackTargetting => 0 < _uneffectedByAttackTargettingCount;

			/// <summary>
			/// Calls nest: two calls raise the count to 2, and one release leaves 1, so
			/// IsUneffectedByAttackTargetting stays true until every caller has released.
			/// </summary>
			public virtual Action DisableAttackTargettingMovement()
			{
				_uneffectedByAttackTargettingCount++;

				return () => {
					_uneffectedByAttackTargettingCount--;
				};
			}
		}

		/// <summary>
		/// A vfx that ends only when SetUIParticleShader invokes its completion callback for the
		/// given frame-effect object.
		/// </summary>
		private class LoadFrameEffectVfx : VfxBase
		{
			private bool _isFrameEffectEnd;

			public LoadFrameEffectVfx(GameObject frameEffectObject)
			{
				// The callback flips the flag that IsEnd reports.
				GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(frameEffectObject, () => {
					_isFrameEffectEnd = true;
				}, false, false);
			}

			public override bool IsEnd
			{
				get { return _isFrameEffectEnd; }
				// The setter is deliberately empty, so the base class cannot mark this vfx
				// finished.
				protected set { }
			}
		}

		/// <summary>
		/// Order matters: GameObject is assigned before SetupVoiceObject adds a component to it,
		/// and CardInfo before InitializeVoiceInfo reads it. The virtual factory methods run here,
		/// before any derived constructor body.
		/// </summary>
		public BattleCardView(BuildInfo buildInfo)
		{
			_resourceMgr = buildInfo.resourceMgr;
			CardInfo = buildInfo.cardInfo;
			this.PlayerInfoPair = buildInfo._playerInfoPair;
			this.GameObject = buildInfo.gameObject;
			this.GetIsTouchable = buildInfo.getIsTouchable;
			this.GetIsMovable = buildInfo.getIsMovable;
			this.GetIsOnMove = buildInfo.getIsOnMove;
			this.GetIsFixedUseEnable = buildInfo.getIsFixedUseEnable;
			this.GetIsActionCard = buildInfo.getIsActionCard;
			this.m_BattleCamera = buildInfo.battleCamera;
			this.m_BackGround = buildInfo.backGround;

			this.SetupVoiceObject();

			this._handFrameEffect = new HandCardFrameEffectControl(buildInfo.getHandCardFrameEffectType);
			this._inPlayFrameEffect = this.CreateInPlayCardFrameEffectControl(buildInfo);

			_currentCostViewType = HandCostViewType.Simple;
			_costViewStrategy = CreateHandCostView(_currentCostViewType);

			this.playVoiceOnDeath = false;
			this.areArrowsForcedOff = false;

			this.isHiddenFromHandView = false;

			this._hasCardEnteredPlayQueue = false;
			this._isCardQueuedToBePlayed = false;

			this._attackTargetSelectInfo = this.CreateAttackTargetSelectInfo();

			// InitializeVoiceInfo reads CardInfo.CardId instead of its argument; both are the same
			// card here.
			this.InitializeVoiceInfo(buildInfo.cardInfo.CardId);

			InitializeAttachedObjectDictionary();
		}

		/// <summary>
		/// Only LoadResource sets this, and UnloadResource returns NullVfx while it is false.
		/// </summary>
		public bool IsLoadResorces { get; private set; }

		public IReadOnlyBattleCardInfo CardInfo { get; private set; }
		public BattlePlayerReadOnlyInfoPair PlayerInfoPair { get; private set; }

		public IReadOnlyVoiceInfo VoiceInfo { get; protected set; }
		public virtual GameObject GameObject { get; protected set; }

		public GameObject CardWrapObject => null == CardTemplate ? null : CardTemplate.CardWrapObjTemp;
		public Transform Transform => null == GameObject ? null : GameObject.transform;
		/// <summary>
		/// Calls GetComponent on every access and yields null when GameObject is null.
		/// </summary>
		public CardTemplate CardTemplate => null == GameObject ? null : GameObject.GetComponent<CardTemplate>();
		/// <summary>
		/// Not null-checked: fails when the card has no CardTemplate.
		/// </summary>
		public BoxCollider Collider => CardTemplate.Collider;

		public BattleCardIconAnimations BattleCardIconAnimations { get; protected set; }

		public virtual void InitializeAttachedObjectDictionary()
		{
			_attachedObjectDictionary = new Dictionary<string, GameObject>();
		}

		public virtual void InitializeVoiceInfo(int cardID)
		{
			this.VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle(this.CardInfo.CardId);
		}

		public virtual void SetupIconAnimations(BattleCardBase card, SkillCollectionBase skills)
		{
			this.BattleCardIconAnimations = this.GameObject.AddComponent<BattleCardIconAnimations>();
			this.BattleCardIconAnimations.Initialize(card, skills);
		}

		/// <summary>
		/// With SHOW_BATTLE_EFFECT off, a card with two skill effect paths registers three loads:
		/// the summon effect plus one per skill. SkillSe is indexed in parallel with
		/// SkillEffectPath, so it must have at least as many entries.
		/// </summary>
		public virtual VfxBase LoadResource()
		{
			var resource = ParallelVfxPlayer.Create();

			var cardParam = CardInfo.BaseParameter;
			// UnloadResource tests the same setting, so summon-effect loads and decrements pair
			// up.
			if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT)) {
				var summonEffectPath = cardParam.SummonEffectPath;
				var assetTypePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(summonEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
				var summonSePath = cardParam.SummonSePath;
				var vfx = _resourceMgr.LoadEffectBattle(assetTypePath, summonEffectPath, summonSePath);

				resource.Register(vfx);
			}

			for (var index = 0; index < cardParam.SkillEffectPath.Count(); index++) {
				var skillEffectPath = cardParam.SkillEffectPath.ElementAt(index);
				var assetTypePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skillEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
				var se = cardParam.SkillSe.ElementAt(index);
				var vfx = _resourceMgr.LoadEffectBattle(assetTypePath, skillEffectPath, se);

				resource.Register(vfx);
			}

			this.IsLoadResorces = true;

			return resource;
		}

		public virtual void ResetTemplate()
		{
			this.CardTemplate.LifeLabelTemp.gameObject.transform.localScale = LABEL_SCALE_DEFAULT;
			this.CardTemplate.AtkLabelTemp.gameObject.transform.localScale = LABEL_SCALE_DEFAULT;
		}

		/// <summary>
		/// 指定した名前の子を持っているかどうかを返します。
		/// </summary>
		/// <returns><c>true</c> if this instance has child the specified objectName; otherwise, <c>false</c>.</returns>
		/// <param name="objectName">Object name.</param>
		public bool HasChild(string objectName)
		{
			// A null dictionary counts as having no children.
			if (null == _attachedObjectDictionary) {
				return false;
			}

			return _attachedObjectDictionary.ContainsKey(objectName);
		}

		/// <summary>
		/// 指定した名前の子を取得します。
		/// </summary>
		/// <returns>The child.</returns>
		/// <param name="objectName">Object name.</param>
		public GameObject GetChild(string objectName)
		{
			if (null == _attachedObjectDictionary) {
				return null;
			}

			if (0 < _attachedObjectDictionary.Count && _attachedObjectDictionary.ContainsKey(objectName)) {
				return _attachedObjectDictionary[objectName];
			}

			return null;
		}

		/// <summary>
		/// 指定した名前の子を追加します。
		/// </summary>
		/// <param name="objectName">Object name.</param>
		/// <param name="gameObject">Game object.</param>
		/// <param name="isDestoryEarlierAttached">もし指定した名前の子が元々アタッチされていた場合、破棄するかどうか</param>
		public void AttachChild(string objectName, GameObject gameObject, bool isDestoryEarlierAttached = false)
		{
			if (HasChild(objectName)) {
				if (isDestoryEarlierAttached) {
					DestroyChild(objectName);
				} else {
					return;
				}
			}

			if (HasReservedAttachChild(objectName)) {
				_attachReserveList.Remove(objectName);
			}

			// Setting transform.parent keeps world placement and changes local values, so the
			// prior local position and scale are saved and reapplied after reparenting.
			var pos = gameObject.transform.localPosition;
			var scale = gameObject.transform.localScale;

			// Throws when the card has no CardTemplate.
			var templete = GameObject.GetComponent<CardTemplate>();

			gameObject.transform.parent = templete.CardWrapObjTemp.transform;
			gameObject.transform.localPosition = pos;
			gameObject.transform.localScale = scale;

			// With a null dictionary the object is still parented but cannot be found, detached or
			// destroyed by name.
			if (null != _attachedObjectDictionary) { 
				_attachedObjectDictionary.Add(objectName, gameObject);
			}
		}

		/// <summary>
		/// 指定した名前の子の追加を予約します。
		/// </summary>
		/// <param name="objectName">Object name.</param>
		public void ReserveAttachChild(string objectName)
		{
			if (!HasReservedAttachChild(objectName)) {
				_attachReserveList.Add(objectName);
			}
		}

		/// <summary>
		/// 指定した名前の子を追加することを予約しているかどうかを返します。
		/// </summary>
		/// <returns><c>true</c> if this instance has reserved attach child the specified objectName; otherwise, <c>false</c>.</returns>
		/// <param name="objectName">Object name.</param>
		public bool HasReservedAttachChild(string objectName)
		{
			return _attachReserveList.Any(c => c == objectName);
		}

		/// <summary>
		/// 指定した名前の子を削除します。
		/// </summary>
		/// <param name="objectName">Object name.</param>
		public GameObject DetachChild(string objectName)
		{
			if (HasReservedAttachChild(objectName)) {
				_attachReserveList.Remove(objectName);
			}

			if (null == _attachedObjectDictionary) {
				return null;
			}

			if (!HasChild(objectName)) {
				return null;
			}

			var go = _attachedObjectDictionary[objectName];
			go.transform.parent = null;
			_attachedObjectDictionary.Remove(objectName);

			return go;
		}

		/// <summary>
		/// 指定した名前の子を破棄します。
		/// </summary>
		/// <param name="objectName">Object name.</param>
		public void DestroyChild(string objectName)
		{
			var go = DetachChild(objectName);

			if (null != go) {
				UnityEngine.Object.Destroy(go);
			}
		}

		/// <summary>
		/// Mirrors LoadResource path for path, returning NullVfx if nothing was loaded.
		/// </summary>
		public virtual VfxBase UnloadResource()
		{
			if (!this.IsLoadResorces) {
				return NullVfx.GetInstance();
			}

			var resource = ParallelVfxPlayer.Create();

			var cardParam = CardInfo.BaseParameter;
			if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT)) {
				var vfx = _resourceMgr.DecrementEffectBattleRefCount(cardParam.SummonEffectPath);

				resource.Register(vfx);
			}
			
			for (var index = 0; index < cardParam.SkillEffectPath.Count(); index++) {
				var skillEffectPath = cardParam.SkillEffectPath.ElementAt(index);
				var vfx = _resourceMgr.DecrementEffectBattleRefCount(skillEffectPath);

				resource.Register(vfx);
			}

			return resource;
		}

		/// <summary>
		/// Shows the can-play frame only when the card is touchable, movable and arrows are not
		/// forced off; otherwise hides it.
		/// </summary>
		public virtual void UpdateMovability()
		{
			// 管理者用視点状態で、フレームエフェクトが非表示状態かつカードの持ち主が敵の場合、
			// フレームエフェクトを表示しようとしても操作できない。
			// よって、ただカードの持ち主がプレイヤーである場合以外フレームエフェクトを表示しようとしない。
			if (GameMgr.GetIns().IsAdminWatch && this.isHideFrameEffect && !this.CardInfo.IsPlayer) {
				return;
			}

			if (this.GetIsTouchable() && this.GetIsMovable() && !this.areArrowsForcedOff) {
				this.ShowCanPlayEffect();
			} else {
				this.HideCanPlayEffect();
			}
		}
		/// <summary>
		/// Shows the hand frame with the NULL effect type, as opposed to the SELECTABLE type used
		/// by ShowInHandFrameEffect.
		/// </summary>
		private void ShowCanPlayEffect()
		{
			_handFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.NULL);
		}
		public virtual void HideCanPlayEffect()
		{
			_handFrameEffect.Hide(CardTemplate.FrameEffectHandCard);
		}
		/// <summary>
		/// Disabling does not hide directly; it recomputes through UpdateMovability, so a
		/// still-playable card falls back to the can-play frame.
		/// </summary>
		public virtual void ShowInHandFrameEffect(bool enable)
		{
			if (null == this.GameObject) {
				return;
			}

			if (enable) {
				_handFrameEffect.Show(CardTemplate.FrameEffectHandCard, HandCardFrameEffectType.SELECTABLE);
			} else {
				UpdateMovability();
			}
		}
		public virtual void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type)
		{
			if (null == this.GameObject) {
				return;
			}

			if (enable) {
				_handFrameEffect.Show(CardTemplate.FrameEffectHandCard, type);
			} else {
				UpdateMovability();
			}
		}

		/// <summary>
		/// Units return the evolved or normal field mesh by evolution state, classes return the
		/// "Class" child of CardWrapObjTemp, and any other card returns null.
		/// </summary>
		public GameObject GetCardMeshGameObject()
		{
			if (CardInfo.IsUnit) {
				if (CardInfo.IsEvolution) {
					return CardTemplate.FieldEvolMeshTemp.gameObject;
				}
				return CardTemplate.FieldNormalMeshTemp.gameObject;
			} else if (CardInfo.IsClass) {
				return CardTemplate.CardWrapObjTemp.transform.Find("Class").gameObject;
			} else {
				// 該当するカードが無かった場合
				return null;
			}
		}

		/// <summary>
		/// カードの表示を初期化します。
		/// </summary>
		public virtual VfxBase ResetCardView(CardParameter baseParameter)
		{
			this._attackTargetSelectInfo._attackPairsCardIsInvolvedIn.Clear();

			return NullVfx.GetInstance();
    }

		/// <summary>
		/// Empty in the base class.
		/// </summary>
		public virtual void UpdateParameterView(int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false) { }
		public virtual void UpdateOffence(int offence)
		{
			this.CardTemplate.AtkLabelTemp.text = offence.ToString();
		}
		public virtual void UpdateLife(int life)
		{
			this.CardTemplate.LifeLabelTemp.text = life.ToString();
		}
		/// <summary>
		/// costTopIndex is the first UseCostList entry that differs from cost, or cost itself. With
		/// cost 3: list [3,5,7] gives 5, while [3] or an empty list gives 3.
		/// </summary>
		public virtual void UpdateCost(int cost, bool isGenerateInHand = true, bool playEffect = true)
		{
			int costMain = cost;
			int costTopIndex = cost;

			List<int> costList = CardInfo.UseCostList;
			if (0 < costList.Count) {
				var costListExceptMainCost = costList.Where(c => c != costMain);
				if (0 < costListExceptMainCost.Count()) {
					costTopIndex = costListExceptMainCost.FirstOrDefault();
				}
			}

			_costViewStrategy.UpdateCost(costMain, costTopIndex, isGenerateInHand, playEffect);
		}

		public virtual void UpdateCostWithoutFixedUse(int cost)
		{
			_costViewStrategy.UpdateCostWithoutFixedUse(cost);
		}

		public void InitCostViewAnim()
		{
			_costViewStrategy.InitAnim();
		}

		/// <summary>
		/// コストラベルの表示/非表示を切り替えるメソッド
		/// </summary>
		/// <param name="isEnable">コストラベルの表示/非表示</param>
		public void SetCostLabelEnable(bool isEnable)
		{
			// Toggles only the cost label; SetNormalLabelEnable also covers the name.
			this.CardTemplate.NormalCostLabelTemp.enabled = isEnable;
		}

		/// <summary>
		/// カード表示に必要なラベルの表示/非表示を切り替えるメソッド
		/// </summary>
		/// <param name="isEnable">ラベルの表示/非表示</param>
		public virtual void SetNormalLabelEnable(bool isEnable)
		{
			this.CardTemplate.NormalCostLabelTemp.enabled = isEnable;
			this.CardTemplate.NormalNameLabelTemp.enabled = isEnable;
		}
		/// <summary>
		/// 手札パラメータ表示のアイコン表示・非表示
		/// </summary>
		/// <param name="isEnable">If set to <c>true</c> is enable.</param>
		public void SetParameterIconEnable(bool isEnable)
		{
			// Does nothing before the hand parameter panel exists or for non-unit cards.
			if (null != _handParameter && CardInfo.IsUnit) {
				_handParameter._attackIcon.SetActive(isEnable);
				_handParameter._lifeIcon.SetActive(isEnable);
			}
		}
		public virtual void SetTillingAndOffset(Vector2 tilling, Vector2 offset) { }

		protected virtual void SetupVoiceObject()
		{
			m_criAtomSource = this.GameObject.AddComponent<CriAtomSource>();
		}
		/// <summary>
		/// ボイスファイル名を設定するメソッド
		/// </summary>
		/// <param name="cueName">設定するボイスのファイル名</param>
		public virtual void SetVoiceFileCueName(string cueName)
		{
			m_criAtomSource.cueName = cueName;
			m_criAtomSource.playOnStart = false;
		}
		/// <summary>
		/// 音声再生メソッド
		/// </summary>
		public virtual void PlayVoice(string voiceName)
		{
			// An empty cueName only gates playback: Play is called with voiceName, and any
			// exception it throws is swallowed.
			if (string.IsNullOrEmpty(m_criAtomSource.cueName)) {
				return;
			}

			try {
				m_criAtomSource.Play(voiceName);
			} catch (System.Exception) {
				// 何もしない
			}
		}
		/// <summary>
		/// 音声停止メソッド
		/// </summary>
		public virtual void StopVoice()
		{
			// Stops only while the source reports Playing.
			if (m_criAtomSource.status == CriAtomSource.Status.Playing) {
				m_criAtomSource.Stop();
			}
		}

		/// <summary>
		/// フィールド上にあるカードの回復演出
		/// </summary>
		public virtual VfxBase RecoveryInPlay()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 手札にある時の回復演出
		/// </summary>
		public virtual VfxBase RecoveryInHand()
		{
			var vfx = ParallelVfxPlayer.Create();
			if (CardInfo.SpellChargeCount > 0 && CardInfo.HasSpellCharge) {
				vfx.Register(new SpellChargeLoopStartVfx(this, () => false));
			}
			vfx.Register(new LoadFrameEffectVfx(CardTemplate.FrameEffectHandCard));

			return vfx;
		}

		public VfxBase ShowHandCardInfo(bool isRecovery = false)
		{
			// Enemy cards get nothing unless the game is in admin mode.
			if (!this.CardInfo.IsPlayer && !GameMgr.GetIns().IsAdmin) {
				return NullVfx.GetInstance();
			}

			// Captured when the method is called, not when the vfx runs; note that MaxLife is used
			// here, not Life.
			var attack = CardInfo.Atk;
			var life = CardInfo.MaxLife;

			return InstantVfx.Create(() => {
				// The first run builds the panel; later runs only re-apply the icon layout in case
				// the setting changed.
				if (_handParameterInfo == null) {
					CreateHandParameter();
				}
				else {
					InitHandParameterIconPos(GetCurrentIconLayout());
				}

				// ビューのモードを再生成する必要があるかを判断する。
				UpdateCostViewStrategy(false);

				if (!CardInfo.IsPlayer && GameMgr.GetIns().IsAdmin) {
					UpdateOffence(CardInfo.Atk);
					UpdateLife(CardInfo.Life);
				} else if (isRecovery) {
					// The recovery branch requires CardInfo to be a BattleCardBase; otherwise the
					// cast yields null.
					UpdateCost((CardInfo as BattleCardBase).CalcHandCost().Value);
					UpdateOffence(CardInfo.Atk);
					UpdateLife(CardInfo.Life);
				}
				// Overwrites the BaseParameter values that CreateHandParameter wrote with the
				// attack and max life captured above.
				_handParameter._attackLabel.text = attack.ToString();
				_handParameter._lifeLabel.text = life.ToString();

				_handParameterInfo.SetActive(true);
			});
		}

		public void HideHandCardInfo()
		{
			if (_handParameterInfo != null) {
				_handParameterInfo.SetActive(false);
			}
		}

		public virtual VfxBase ShowAttackFinished()
		{
			return NullVfx.GetInstance();
		}

		public virtual VfxBase InitializeBattleCardIcon(BattleCardBase card, SkillCollectionBase collection)
		{
			if (this.BattleCardIconAnimations != null) {
				return this.BattleCardIconAnimations.Initialize(card, collection);
			}
			return NullVfx.GetInstance();
		}

		public virtual VfxBase ShowBattleCardIcon()
		{
			if (this.BattleCardIconAnimations != null) {
				return this.BattleCardIconAnimations.ShowIcon();
			}
			return NullVfx.GetInstance();
		}

		public virtual VfxBase HideBattleCardIcon()
		{
			if (this.BattleCardIconAnimations != null) {
				return this.BattleCardIconAnimations.HideIcon();
			}
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Unlike Show/HideBattleCardIcon, this does not null-check, so SetupIconAnimations must
		/// have run before the vfx executes.
		/// </summary>
		public virtual VfxBase AddBattleCardIcon(string iconType, string iconFileName)
		{
			return InstantVfx.Create(() => {
				this.BattleCardIconAnimations.AddSkillIcon(iconType, iconFileName);
			});
		}

		public virtual VfxBase DeleteBattleCardIcon(string iconType)
		{
			return InstantVfx.Create(() => {
				this.BattleCardIconAnimations.DeleteSkillIcon(iconType);
			});
		}

		public virtual void HideAttackFinished()
		{
		}

		/// <summary>
		/// Re-resolves the material's shader by name; any exception is ignored and leaves the
		/// shader as it was.
		/// </summary>
		protected static void SetupMaterialSelfShader(Material material)
		{
			try {
				material.shader = Shader.Find(material.shader.name);
			}
			catch {
			}
		}

		public virtual VfxBase LoadEvolveFrameEffect()
		{
			return new LoadFrameEffectVfx(CardTemplate.FrameEffectEvolve);
		}

		/// <summary>
		/// True when this view wraps the shared dummy object rather than a real card.
		/// </summary>
		public bool IsNullView => this.GameObject == VirtualCardDummyGameObject.GetInstance();

		public virtual Vector3 ForecastIconPosition => Vector3.zero;
		public virtual Vector3 ForecastIconScale => Vector3.one;
		public virtual float OriginalRootYPosition => Global.CARD_BASE_POS.y;

		public Func<bool> GetIsOnMove { get; protected set; }

		public virtual bool InPlayModelActive
		{
			// Walks CardObj/NormalField each time; a missing child throws.
			get { return GameObject.transform.Find("CardObj").Find("NormalField").gameObject.activeInHierarchy; }
			set { GameObject.transform.Find("CardObj").Find("NormalField").gameObject.SetActive(value); }
		}

		public BattleCamera m_BattleCamera { get; protected set; }

		public BackGroundBase m_BackGround { get; protected set; }

		public GameObject _handParameterInfo { get; protected set; }
		/// <summary>
		/// トランプのような爆発演出表示用オブジェクト
		/// </summary>
		public GameObject _attackFinished { get; protected set; }

		/// <summary>
		/// 手札カードのパラメータ
		/// </summary>
		/// <value>The hand parameter.</value>
		public HandParameter HandParam
		{
			get { return this._handParameter; }
		}

		/// <summary>
		/// 手札パラメータ生成
		/// </summary>
		private void CreateHandParameter()
		{
			if (null	== this.GameObject)		{ return; }
			if (null != this._handParameterInfo)	{ return; }

			var prefabMgr	= GameMgr.GetIns ().GetPrefabMgr ();

			List<GameObject> handParameterList = new List<GameObject>();

			prefabMgr.Load("UI/Battle/HandParameter");

			this._handParameterInfo	= GameObject.Instantiate(prefabMgr.Get("UI/Battle/HandParameter"));
			this._handParameter		= this._handParameterInfo.GetComponent<HandParameter>();
			handParameterList.Add(this._handParameterInfo);

			AttachChild("HandParameter", this._handParameterInfo);

			this._handParameterInfo.transform.localPosition	= HANDPARAMETER_POS;
			this._handParameterInfo.transform.localRotation	= HANDPARAMETER_ROT;
			this._handParameterInfo.transform.localScale	= HANDPARAMETER_SCALE;

			// フォイル/ノンフォイルの状態にあわせラベルの見た目を更新する
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._handParameter._attackLabel, this.CardInfo.BaseParameter.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._handParameter._lifeLabel, this.CardInfo.BaseParameter.IsFoil);
			UIManager.GetInstance().getUIBase_CardManager().SetNumberLabelStyle(this._handParameter._costLabel, this.CardInfo.BaseParameter.IsFoil);

			this._handParameter._attackLabel.text	= this.CardInfo.BaseParameter.Atk.ToString();
			this._handParameter._lifeLabel.text		= this.CardInfo.BaseParameter.Life.ToString();
			this._handParameter._costLabel.text		= this.CardInfo.BaseParameter.Cost.ToString();

			this.InitHandParameter();
		}

		/// <summary>
		/// Shows the attack and life icons only for the player's own unit while the hand is
		/// visible; the cost icon is always hidden.
		/// </summary>
		public void InitHandParameter()
		{
			if (null == this._handParameter) { return; }

			// ユニットかつ自分の手札かつ HandControll が表示状態ならパラメータのアイコンを表示
			bool isActive = this.CardInfo.IsUnit && CardInfo.IsPlayer && BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HandControl.IsVisibleHand();
			this._handParameter._attackIcon.SetActive(isActive);
			this._handParameter._lifeIcon.SetActive(isActive);

			this._handParameter._costIcon.SetActive(false);

			this.InitHandParameterIconPos(GetCurrentIconLayout());
		}

		/// <summary>
		/// Reads the FIXEDUSE_COST_INFO setting each call, so the layout follows setting changes.
		/// </summary>
		public static HandParameter.IconLayout GetCurrentIconLayout()
		{
			return Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.FIXEDUSE_COST_INFO)
				? HandParameter.IconLayout.FixedUse
				: HandParameter.IconLayout.Simple;
		}

		protected virtual IHandCostView CreateHandCostView(HandCostViewType type)
		{
			// Both views receive this card plus the fixed-use and action-card delegates; an
			// unknown type falls back to Simple.
			switch (type) {
				case HandCostViewType.Simple:
					return new HandCostViewSimple(this, GetIsFixedUseEnable, GetIsActionCard);
				case HandCostViewType.FixedUse:
					return new HandCostViewFixedUse(this, GetIsFixedUseEnable, GetIsActionCard);
				default:
					break;
			}
			// 到達しないはずだけど...
			return new HandCostViewSimple(this, GetIsFixedUseEnable, GetIsActionCard);
		}

		/// <summary>
		/// FixedUse needs all three conditions: the panel exists, UseCostList is non-empty, and the
		/// setting is on. Before the panel is created the result is always Simple.
		/// </summary>
		private HandCostViewType GetHandCostViewType()
		{
			if (null != this.HandParam &&
			    this.CardInfo.UseCostList.Count > 0 &&
			    Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.FIXEDUSE_COST_INFO)) {
				return HandCostViewType.FixedUse;
			}

			return HandCostViewType.Simple;
		}

		/// <summary>
		/// 専用使用コスト情報がONかつ、専用使用コストを持つならば手札コストを表示する方式を切り替え。
		/// 専用使用コスト情報の設定状態で表示が変わるべき場合にも切り替える。
		/// </summary>
		public void UpdateCostViewStrategy(bool isForceUpdate = false)
		{
			HandCostViewType newType = GetHandCostViewType();

			// 現在と表示方式が同じで強制更新でないなら再生成は不要
			if (!isForceUpdate && newType == _currentCostViewType) {
				return;
			}

			if (_costViewStrategy != null) {
				_costViewStrategy.OnExit();
			}
			// 表示方式に対応したビューを再生成
			_costViewStrategy = CreateHandCostView(newType);

			_costViewStrategy.OnEnter();

			_currentCostViewType = newType;
		}

		public void InitHandParameterIconPos(HandParameter.IconLayout layout)
		{
			if (null == this._handParameter) { return; }
			this._handParameter.InitIconPos(layout);
		}

		/// <summary>
		/// Virtual so subclasses can supply their own attack-selection and in-play frame-effect
		/// objects; both run from the constructor.
		/// </summary>
		protected virtual AttackTargetSelectInfo CreateAttackTargetSelectInfo() => new AttackTargetSelectInfo();
		protected virtual InPlayCardFrameEffectControl CreateInPlayCardFrameEffectControl(BuildInfo buildInfo)
			=> new InPlayCardFrameEffectControl(
				() => this.CardTemplate,
				buildInfo._getIsAbleToAttack,
				buildInfo._getIsUnableToAttackClass);

		/// <summary>
		/// Clears both play-queue flags so the once-only entry checks can pass again.
		/// </summary>
		public void ResetPlayQueueFlags()
		{
			_hasCardEnteredPlayQueue = false;
			_isCardQueuedToBePlayed = false;
		}

		/// <summary>
		/// Moves the normal card object to layer 31 while it is inactive, then reparents the whole
		/// card under the cut-in container before reactivating the object.
		/// </summary>
		public void SetCutInLayerNormalObject()
		{
			var cardForCutIn = this.CardTemplate.CardNormalTemp.gameObject;

			cardForCutIn.SetActive(false);
			MotionUtils.SetLayerAll(cardForCutIn, 31);

			Transform.parent = BattleMgrBase.GetIns().CutInContainer.transform;

			cardForCutIn.SetActive(true);
		}
	}
}
