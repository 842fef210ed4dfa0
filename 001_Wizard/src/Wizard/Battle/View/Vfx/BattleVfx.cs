/*
 * Builds the battle visual effect (Vfx) objects for cards: the skill and recovery evolve
 * sequences, forecast icons, keyword buff loops, metamorphose swaps, and a creator that returns
 * empty effects. Most classes extend SequentialVfxPlayer and queue child steps with Register in
 * their constructors, so the order of the Register calls is the order in which the steps play. The
 * small VfxBase subclasses do their work in Play and set IsEnd to report that they are done.
 * InstantVfx wraps a lambda so that a one-off side effect runs at a fixed point inside a sequence.
 * LoadCardEvolveResources returns a getter that yields the flash object only after its load
 * sequence has played, and SkillEvolveVfx takes a getter of that same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// スキル進化時専用Vfx
	/// </summary>
	public class SkillEvolveVfx : EvolveVfxBase
	{
		private const float TRAIL_TRAJECTORY_ANGLE = 90f;

		private static Action frg;

		/// <summary>
		/// Queues the skill-triggered evolve sequence: sound, lift, flash, stat refresh, switch to
		/// the evolved look, spin, and fall. The visual swap comes after the flash step and its 0.4
		/// s wait, and the spin starts from the evolved look. EvolveUnitMaskCardInPlayVfx gets
		/// false here, so it finishes at once without waiting for a particle shader setup.
		/// </summary>
		public SkillEvolveVfx(
			BattleCardBase card,
			IBattleResourceMgr resourceMgr,
			Func<UnityEngine.GameObject> getEffectObject,
			BattleCardBase skillOwnerCard
		)
		{
			// The sound is started in an instant step, so the sequence moves straight on to the
			// lift without waiting for the sound to end.
			Register(InstantVfx.Create(() =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BATTLE_EVOLVE_SKILL);
			}));
			// 浮上
			Register(FloatUpVfx(card));
			// トランスフォーメーション演出
			Register(TransformationFlashVfx(card, getEffectObject));
			// カードステータス情報更新
			Register(RefreshAttackAndHealthAfterEvolve(card));
			// 進化後見た目へ切替
			Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, false));
			// 進化後回転
			Register(PostEvolveSpinVfx(card));
			// 地面へ落下
			Register(FallDownVfx(card));
		}

		//対象のカードが進化する痕跡が見えるようにする
		private VfxBase WaitSkillEvolve(BattleCardBase skillOwnerCard)
		{
			// Spawns the CMN_CARD_SET_4 effect at the skill owner's position and tints its
			// particles with the skill evolve trail colour. It then holds for 0.5 s so the mark
			// stays visible before any later step.
			return SequentialVfxPlayer.Create(
				InstantVfx.Create(() =>
				{
					// The position is read when this step plays, not when the sequence is built,
					// so a card that moved in the meantime is still followed.
					UnityEngine.GameObject effectGameObj = GameMgr.GetIns().GetEffectMgr().
						Start(EffectMgr.EffectType.CMN_CARD_SET_4, skillOwnerCard.BattleCardView.GameObject.transform.position).GetGameObjIns();

					MotionUtils.ChangeParticleSystemColor(effectGameObj, Global.EVOLVE_TRAIL_COLOR_SKILL);
				}),
				// 進化した跡が残ることを示す
				WaitVfx.Create(0.5f)
			);
		}

		/// <summary>
		/// カードが浮き上がる
		/// </summary>
		/// <param name="card"></param>
		/// <returns></returns>
		private VfxBase FloatUpVfx(BattleCardBase card)
		{
			// iTween only starts a 0.2 s tween toward z = -0.2 and returns, so this step ends at
			// once and the flash after it begins while the card is still rising.
			return InstantVfx.Create(() =>
			{
				iTween.MoveTo(card.BattleCardView.CardWrapObject, iTween.Hash(
					"z", -0.2f,
					"time", 0.2f,
					"easetype", iTween.EaseType.easeOutQuad));
			});
		}

		/// <summary>
		/// トランスフォーメーション演出
		/// </summary>
		/// <param name="card"></param>
		/// <param name="getEffectObject"></param>
		/// <returns></returns>
		private VfxBase TransformationFlashVfx(BattleCardBase card, Func<UnityEngine.GameObject> getEffectObject)
		{
			// The effect object and its position both come from delegates that are called at play
			// time. This lets the flash object loaded by LoadCardEvolveResources arrive after this
			// sequence has been constructed.
			var plrVfx = new PlayEffectVfx(getEffectObject, () =>
			{
				var cardPosition = card.BattleCardView.CardWrapObject.transform.position;
				// -0.22 is 0.02 further along negative z than the -0.2 that FloatUpVfx lifts the
				// card to, so the flash sits apart from the card face instead of in the same
				// plane.
				cardPosition.z = -0.22f;
				return cardPosition;
			}, false, false);
			// The 0.4 s wait gives the flash time to play before the stat refresh and mesh swap
			// queued after it in the constructor.
			var waitVfx = WaitVfx.Create(0.4f);

			return SequentialVfxPlayer.Create(plrVfx, waitVfx);
		}

		/// <summary>
		/// 回転させる
		/// </summary>
		/// <param name="card"></param>
		/// <returns></returns>
		private VfxBase PostEvolveSpinVfx(BattleCardBase card)
		{
			var rotate = (InstantVfx.Create(() =>
			{
				// The card is first snapped to y = 180 so the tweens below visibly turn it round.
				// Both RotateTo calls are issued at once, and the second has a 0.3 s delay so it
				// starts as the first ends: toward -10 over 0.3 s, then to 0 over 0.7 s, 1.0 s in
				// total.
				card.BattleCardView.CardWrapObject.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 180f, 0f));
				iTween.RotateTo(card.BattleCardView.CardWrapObject, iTween.Hash(
					"y", -10f,
					"time", 0.3f,
					"easetype", iTween.EaseType.easeOutQuad));
				iTween.RotateTo(card.BattleCardView.CardWrapObject, iTween.Hash(
					"y", 0f,
					"time", 0.7f,
					"delay", 0.3f,
					"easetype", iTween.EaseType.easeOutQuad));
			}));
			// The waits add up to 0.1 + 0.9 = 1.0 s, the same as the 0.3 + 0.7 s of rotation
			// started above, plus whatever time HideBattleCardIcon takes. The battle icon is
			// hidden 0.1 s into the spin.
			var waitEndVfx = SequentialVfxPlayer.Create();
			waitEndVfx.Register(WaitVfx.Create(0.1f));
			waitEndVfx.Register(card.BattleCardView.HideBattleCardIcon());
			waitEndVfx.Register(WaitVfx.Create(0.9f));

			return SequentialVfxPlayer.Create(rotate, waitEndVfx);

		}

		/// <summary>
		/// 落下させる
		/// </summary>
		/// <param name="card"></param>
		/// <returns></returns>
		private VfxBase FallDownVfx(BattleCardBase card)
		{
			// Acts on the same wrapper object that FloatUpVfx raised. The 0.3 s wait after it
			// holds before the evolve sequence finishes.
			var fallToGround = new FallToGroundVfx(card.BattleCardView.CardWrapObject);
			var wait = WaitVfx.Create(0.3f);

			return SequentialVfxPlayer.Create(fallToGround, wait);
		}

		/// <summary>
		/// Builds the load sequence for an evolve: wait for the "cmn_card_evo_5" effect, then load
		/// the evolved card image material, then set up the evolved frame effect. The returned
		/// getter yields null until the first step's callback has stored the loaded object, so it
		/// should be called only after the load sequence has played.
		/// </summary>
		public static VfxWith<Func<UnityEngine.GameObject>> LoadCardEvolveResources(
			BattleCardBase evolvedCard,
			IBattleResourceMgr resourceMgr
		)
		{
			// Captured by both lambdas below: the load callback writes it and the returned getter
			// reads it.
			UnityEngine.GameObject flashEffect = null;
			var waitLoadEffect = new WaitLoadEffectVfx("cmn_card_evo_5", e => flashEffect = e);
			var loadImage = new EvolveImageChangeVfx(evolvedCard, resourceMgr);
			var setFrameEffect = new SetPostEvolveFrameShaderVfx(evolvedCard);

			var load = SequentialVfxPlayer.Create(waitLoadEffect, loadImage, setFrameEffect);

			return new VfxWith<Func<UnityEngine.GameObject>>(load, () => flashEffect);
		}

		/// <summary>
		/// In forecast mode this player marks itself finished with no children, so the frame effect
		/// load is skipped. Otherwise it plays the card view's LoadEvolveFrameEffect.
		/// </summary>
		class SetPostEvolveFrameShaderVfx : SequentialVfxPlayer
		{
			public SetPostEvolveFrameShaderVfx(BattleCardBase evolvedCard)
			{
				if (BattleMgrBase.IsForecast)
				{
					IsEnd = true;
					return;
				}
				Register(evolvedCard.BattleCardView.LoadEvolveFrameEffect());
			}
		}
	}

	/// <summary>
	/// リカバリー進化時専用Vfx
	/// </summary>
	public class RecoveryEvolveVfx : EvolveVfxBase
	{
		/// <summary>
		/// Unlike SkillEvolveVfx, this swaps in the evolved image itself and has no lift, flash or
		/// spin. The mask step gets true, so it waits for the frame particle shader setup. The last
		/// step refreshes the owner's evolve point display.
		/// </summary>
		public RecoveryEvolveVfx(
			BattleCardBase card,
			IBattleResourceMgr resourceMgr
		)
		{
			// カードマテリアル切替
			Register(new EvolveImageChangeVfx(card, resourceMgr));
			// カードステータス情報更新
			Register(RefreshAttackAndHealthAfterEvolve(card));
			// 進化後見た目へ切替
			Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, true));
			// ✨を更新する
			var owner = card.SelfBattlePlayer;
			// EvolCount and EvolveWaitTurnCount are read when this constructor runs, not when the
			// step plays.
			Register(new UpdateEpVfx(owner.BattleView, owner.EvolCount, owner.EvolveWaitTurnCount));
		}
	}

	/// <summary>
	/// 進化時のイメージ切替Vfx
	/// </summary>
	public class EvolveImageChangeVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// The load of the evolved image material (both flags true) is queued first. The instant
		/// step then fetches the material with the same arguments, so it is already loaded when the
		/// step runs.
		/// </summary>
		public EvolveImageChangeVfx(
			BattleCardBase card,
			IBattleResourceMgr resourceMgr
		)
		{
			Register(resourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId, true, true));
			Register(InstantVfx.Create(() =>
			{
				var cardTemplate = card.BattleCardView.CardTemplate;
				var evolveMaterial = resourceMgr.GetCardImageMaterial(card.BaseParameter.CardId, true, true);
				// For each LOD level, slot 1 of the first renderer's materials is replaced. The
				// array is copied out, edited and assigned back because Unity's Renderer.materials
				// returns a copy, and an in-place edit would not take effect.
				CardShaderDefine.ReplaceShader(evolveMaterial);
				var lodGroup = cardTemplate.CardNormalTemp.GetComponent<UnityEngine.LODGroup>();
				foreach (var lod in lodGroup.GetLODs())
				{
					var lodMaterials = lod.renderers[0].materials;
					lodMaterials[1] = evolveMaterial;
					lod.renderers[0].materials = lodMaterials;
					// The evolved field mesh gets the rarity's in-play evolve frame in slot 0 and
					// the evolved image in slot 1. The same values are assigned on each pass of
					// the loop.
					var materials = cardTemplate.FieldEvolMeshTemp.materials;
					materials[0] = SBattleLoad.CardFrameMaterialHolder.GetInPlayEvolveUnitFrame(card.BaseParameter.Rarity);
					materials[1] = evolveMaterial;
					cardTemplate.FieldEvolMeshTemp.materials = materials;
				}
			}));
		}
	}

	/// <summary>
	/// 戦場カード専用Vfx生成クラス
	/// </summary>
	public class FieldCardVfxCreator : CardVfxCreatorBase
	{
		public FieldCardVfxCreator(bool isPlayer, BattleCardView battleCardView, IBattleResourceMgr resourceMgr) : base(isPlayer, battleCardView, resourceMgr) { }

		/// <summary>
		/// The resident-effect stop is queued ahead of the destroy effect, so it runs first.
		/// </summary>
		public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			var sequencial = SequentialVfxPlayer.Create();
			sequencial.Register(new ResidentEffectStopVfx(_battleCardView));
			sequencial.Register(new DestroyInPlayCardVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr));

			return sequencial;
		}

		/// <summary>
		/// Field cards get the field-spell mask look rather than the unit one.
		/// </summary>
		public override VfxBase CreateMaskCardInPlay()
		{
			return new FieldMaskCardInPlayVfx(_battleCardView);
		}
	}

	/// <summary>
	/// 対象カードに要素アイコンをアタッチする
	/// </summary>
	public abstract class ForecastIconVfxBase : SequentialVfxPlayer
	{
		public const float OFFSET_Z = -0.1f;                                //対象カードのModelから対象アイコンまでの距離
		protected readonly IBattleCardView _view;

		protected abstract string FORECAST_ICON_NAME { get; }
		protected abstract string ResourcePath { get; }

		/// <summary>
		/// At construction it removes any child with the same name and reserves the name. It then
		/// queues the shared resource load and an instant step that attaches a new instance. If the
		/// view no longer holds the reservation when that step plays, nothing is attached and Setup
		/// is not called. The abstract name and path properties are read from this base
		/// constructor, so an override must not depend on fields that a derived constructor sets.
		/// </summary>
		protected ForecastIconVfxBase(IBattleCardView view, IBattleResourceMgr resourceMgr)
		{
			_view = view;
			view.DestroyChild(FORECAST_ICON_NAME);
			view.ReserveAttachChild(FORECAST_ICON_NAME);
			var loadIcon = resourceMgr.LoadShardObject(ResourcePath);
			this.Register(loadIcon);
			this.Register(InstantVfx.Create(() =>
			{
				if (!view.HasReservedAttachChild(FORECAST_ICON_NAME))
				{
					return;
				}
				var forecastIcon = resourceMgr.InstantiateSharedObject(ResourcePath);
				forecastIcon.SetActive(true);
				view.AttachChild(FORECAST_ICON_NAME, forecastIcon);
				Setup(forecastIcon);
			}));
		}

		/// <summary>
		/// Places the icon at the view's forecast position, moved by OFFSET_Z (-0.1) along z, with
		/// the view's forecast scale and no rotation. Subclasses call this first and then adjust
		/// the result.
		/// </summary>
		protected virtual void Setup(UnityEngine.GameObject iconObject)
		{
			iconObject.transform.localPosition = _view.ForecastIconPosition + new UnityEngine.Vector3(0f, 0f, OFFSET_Z);
			iconObject.transform.localScale = _view.ForecastIconScale;
			iconObject.transform.localRotation = UnityEngine.Quaternion.identity;
		}
	}

	public class ForecastDamageIconAttachVfx : ForecastIconVfxBase
	{
		public const string ICON = "forecast_damage";

		private readonly int _damage;

		/// <summary>
		/// _damage is set after the base constructor has run. Setup reads it only when the queued
		/// attach step plays, and by then it is set.
		/// </summary>
		public ForecastDamageIconAttachVfx(int damage, IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view, resourceMgr)
		{
			_damage = damage;
		}

		protected override string ResourcePath => "UI/Battle/ForecastDamage";

		protected override string FORECAST_ICON_NAME => ICON;

		protected override void Setup(UnityEngine.GameObject iconObject)
		{
			base.Setup(iconObject);
			// Writes the damage with a minus sign, so 3 becomes "-3". The loaded prefab needs a
			// child named DamageLabel that carries a UILabel.
			iconObject.transform.Find("DamageLabel").GetComponent<UILabel>().text = "-" + _damage;
		}
	}

	/// <summary>
	/// Keeps the base placement. Only the icon name and resource path differ from the other
	/// forecast icons.
	/// </summary>
	public class ForecastDeathIconAttachVfx : ForecastIconVfxBase
	{
		public const string ICON = "forecast_death";
		private const float FIELD_OFFSET = 5f;
		public ForecastDeathIconAttachVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view, resourceMgr)
		{
		}

		protected override string ResourcePath => "UI/Battle/ForecastDeath";

		protected override string FORECAST_ICON_NAME => ICON;
	}

	/// <summary>
	/// Same as the death icon, but with the banish name and resource path.
	/// </summary>
	public class ForecastBanishIconAttachVfx : ForecastIconVfxBase
	{
		public const string ICON = "forecast_banish";

		public ForecastBanishIconAttachVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view, resourceMgr)
		{
		}

		protected override string ResourcePath => "UI/Battle/ForecastBanish";

		protected override string FORECAST_ICON_NAME => ICON;
	}

	public class ForecastRandomSkillUseCardVfx : ForecastIconVfxBase
	{
		public const string ICON = "forecast_random";

		private const float FIELD_OFFSET = 35f;

		public ForecastRandomSkillUseCardVfx(IBattleCardView view, IBattleResourceMgr resourceMgr) : base(view, resourceMgr)
		{
		}

		protected override string ResourcePath => "UI/Battle/ForecastRandom";
		protected override string FORECAST_ICON_NAME => ICON;

		public static ForecastRandomSkillUseCardVfx Create(IBattleCardView view, IBattleResourceMgr resourceMgr)
		{
			return new ForecastRandomSkillUseCardVfx(view, resourceMgr);
		}

		/// <summary>
		/// When CardInfo.IsClass is false, the position is recomputed with y raised by FIELD_OFFSET
		/// (35). For example, a forecast position of (0, 10, 0) becomes (0, 45, -0.1). Cards with
		/// IsClass true keep the base position.
		/// </summary>
		protected override void Setup(UnityEngine.GameObject iconObject)
		{
			base.Setup(iconObject);
			if (!_view.CardInfo.IsClass) //クラス以外ならoffset
			{
				iconObject.transform.localPosition = _view.ForecastIconPosition + new UnityEngine.Vector3(0f, FIELD_OFFSET, OFFSET_Z);
			}
		}
	}

	/// <summary>
	/// ランダムスキル持っているカードを使われたらメッセージ表示する
	/// </summary>
	public class ForecastRandomSkillUseMessageVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// The ContainRandomElement alert is shown as soon as this object is constructed, not when
		/// it is played, and no child steps are registered.
		/// </summary>
		public ForecastRandomSkillUseMessageVfx(IBattleResourceMgr resourceMgr)
		{
			var playerBattleView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
			playerBattleView.ShowAlert(PanelMgr.BattleAlertType.ContainRandomElement, false, null);
		}

		public static ForecastRandomSkillUseMessageVfx Create(IBattleResourceMgr resourceMgr)
		{
			return new ForecastRandomSkillUseMessageVfx(resourceMgr);
		}


	}

	/// <summary>
	/// ランダムスキル持っているカードを使われたらメッセージ表示する
	/// </summary>
	public class HideForecastRandomSkillUseMessageVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// Hides the ContainRandomElement alert at construction time, which undoes what
		/// ForecastRandomSkillUseMessageVfx showed.
		/// </summary>
		public HideForecastRandomSkillUseMessageVfx()
		{
			var playerBattleView = BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView;
			playerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.ContainRandomElement);
		}

		public static HideForecastRandomSkillUseMessageVfx Create()
		{
			return new HideForecastRandomSkillUseMessageVfx();
		}


	}

	/// <summary>
	/// <代理>は防御パッシブ発動効果開始時に使用するVfx
	/// </summary>
	public class GuardStartVfx : VfxBase
	{
		private readonly BattleCardView _cardView;

		public GuardStartVfx(BattleCardView cardView)
		{
			_cardView = cardView;
		}

		/// <summary>
		/// Starts the looping guard buff, turned toward the battle camera, and finishes in the same
		/// call. GuardStopVfx stops the loop by the same effect type on CardWrapObject, so both
		/// must target that object.
		/// </summary>
		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgr().StartBuffLookAtCamera(
				EffectMgr.EffectType.STT_LOOP_GUARD_1,
				_cardView.CardWrapObject,
				_cardView.m_BattleCamera.Camera
			);
			IsEnd = true;
		}
	}

	/// <summary>
	/// <代理>は防御パッシブ発動効果終了時に使用するVfx
	/// </summary>
	public class GuardStopVfx : VfxBase
	{
		private readonly BattleCardView _cardView;

		public GuardStopVfx(BattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			// Stops the loop that GuardStartVfx started, matched by effect type and wrapper
			// object, and finishes at once.
			GameMgr.GetIns().GetEffectMgr().StopBuff(
				EffectMgr.EffectType.STT_LOOP_GUARD_1,
				_cardView.CardWrapObject
			);
			IsEnd = true;
		}
	}


	/// <summary>
	/// <神聖障壁>は防御パッシブ発動効果開始時に使用するVfx
	/// </summary>
	public class HeavenlyAegisStartVfx : VfxBase
	{
		private readonly BattleCardView _cardView;

		public HeavenlyAegisStartVfx(BattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			// Unlike the guard loop, this uses StartBuff with no camera. HeavenlyAegisStopVfx
			// stops it by the same type and object.
			GameMgr.GetIns().GetEffectMgr().StartBuff(
				EffectMgr.EffectType.STT_LOOP_HEAVENLYAEGIS_1,
				_cardView.CardWrapObject
			);
			IsEnd = true;
		}
	}

	/// <summary>
	/// <神聖障壁>は防御パッシブ発動効果終了時に使用するVfx
	/// </summary>
	public class HeavenlyAegisStopVfx : VfxBase
	{
		private readonly BattleCardView _cardView;

		public HeavenlyAegisStopVfx(BattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgr().StopBuff(
				EffectMgr.EffectType.STT_LOOP_HEAVENLYAEGIS_1,
				_cardView.CardWrapObject
			);
			IsEnd = true;
		}
	}

	public class OneShotHeavenlyAegisPlayVfx : SequentialVfxPlayer
	{
		private readonly BattleCardView _cardView;

		public OneShotHeavenlyAegisPlayVfx(BattleCardView cardView)
		{
			// Queues one LoadAndPlayEffectVfx that pairs the effect with its sound at the card's
			// transform, with 0 as the last argument.
			Register(new LoadAndPlayEffectVfx(
				"stt_act_heavenlyaegis_1",
				"se_stt_act_heavenlyaegis_1",
				cardView.Transform, 0f));
		}
	}

	/// <summary>
	/// NullObjectパターンの為の演出群
	/// </summary>
	public class NullCardVfxCreator : ICardVfxCreator
	{
		private static NullCardVfxCreator m_instance;

		private NullCardVfxCreator() { }

		/// <summary>
		/// Created on the first call and reused afterward. The private constructor allows no other
		/// way to create an instance.
		/// </summary>
		public static NullCardVfxCreator GetInstance()
		{
			if (m_instance == null)
			{
				m_instance = new NullCardVfxCreator();
			}
			return m_instance;
		}

		/// <summary>
		/// Every method here returns the shared NullVfx, except CreateBanishHand. Callers can play
		/// the result without a null check for cards that need no effects.
		/// </summary>
		public VfxBase CreateDraw(UnityEngine.Vector3 pos, bool isCardRare)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreatePick()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBanish(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return NullVfx.GetInstance();
		}

		public VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			// This method's return type is VfxWithLoading, so its empty result is
			// NullVfxWithLoading instead of NullVfx.
			return NullVfxWithLoading.GetInstance();
		}

		public VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true,
			bool isDebuff = false)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateGuardStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateGuardStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateKillerStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateProtectionStart(ProtectionColorType tyep)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateProtectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateNotBeAttackedStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateNotBeAttackedStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateUntouchableStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateUntouchableStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateSneakStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateForceCantAttackStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDrainStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttackFloatUp()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMoving(UnityEngine.Vector3 pos)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateDamage(
			int damage,
			int currentHealth,
			int maxHealth,
			int baseHealth,
			bool isReflectedDamage,
			bool IsSkillDamage)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateMaskCardInPlay()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateReflectionStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateReflectionStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHeavenlyAegisStart()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateHeavenlyAegisStop()
		{
			return NullVfx.GetInstance();
		}

		public VfxBase CreateChangeAffiliation(BattleCardBase card, CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
		{
			return NullVfx.GetInstance();
		}
	}

	/// <summary>
	/// 単一動作のVfx
	/// </summary>
	public class InstantVfx : VfxBase
	{
		private readonly Action _action;

		private InstantVfx(Action action)
		{
			_action = action;
		}

		/// <summary>
		/// Runs the action synchronously and marks the step finished in the same call. If the
		/// action throws, IsEnd is left unset.
		/// </summary>
		public override void Play()
		{
			_action();
			IsEnd = true;
		}

		public static InstantVfx Create(Action action)
		{
			return new InstantVfx(action);
		}
	}

	/// <summary>
	/// 引いてきたカードのリソース読み込みのVfxを登録するVfx
	/// (読み込みと同時に表示を開始して遅延感を目立たないようにする)
	/// </summary>
	public class LoadDrawCardsResourcesVfx : ParallelVfxPlayer
	{
		/// <summary>
		/// Registers each drawn card's resource load in a parallel player, so all the loads run
		/// together. An empty collection registers nothing.
		/// </summary>
		public LoadDrawCardsResourcesVfx(IEnumerable<BattleCardBase> m_drawCards)
		{
			foreach (var drawCard in m_drawCards)
			{
				Register(drawCard.LoadResource());
			}
		}
	}

	/// <summary>
	/// ユニットカード戦場マスク演出
	/// </summary>
	public class NormalUnitMaskCardInPlayVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;

		public NormalUnitMaskCardInPlayVfx(IBattleCardView cardView)
		{
			_cardView = cardView;
		}

		/// <summary>
		/// Shows the pre-evolve look: the evolved field mesh is hidden, and the normal attack and
		/// life label parents and the skill icon are shown. It finishes in the same call.
		/// </summary>
		public override void Play()
		{
			base.Play();
			var cardTemplate = _cardView.CardTemplate;
			// ユニットの進化前見た目を表示
			cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(false);
			cardTemplate.NormalAtkLabelTemp.transform.parent.gameObject.SetActive(true);
			cardTemplate.NormalLifeLabelTemp.transform.parent.gameObject.SetActive(true);
			cardTemplate.SkillIconTemp.gameObject.SetActive(true);

			IsEnd = true;
		}
	}

	/// <summary>
	/// 進化後ユニットカード戦場マスク演出
	/// </summary>
	public class EvolveUnitMaskCardInPlayVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;
		private readonly bool _setParticleShader;

		public EvolveUnitMaskCardInPlayVfx(IBattleCardView cardView, bool setParticleShader = true)
		{
			_cardView = cardView;
			_setParticleShader = setParticleShader;
		}

		/// <summary>
		/// Switches to the evolved look and applies the card's evolved tiling and offset to
		/// material slot 1 of the evolved field mesh. EvolveImageChangeVfx fills that slot with the
		/// evolved image.
		/// </summary>
		public override void Play()
		{
			base.Play();
			var cardTemplate = _cardView.CardTemplate;
			// ユニットの進化後見た目を表示
			cardTemplate.CardNormalTemp.gameObject.SetActive(false);
			cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
			cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(true);
			cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(true);
			cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
			cardTemplate.SkillIconTemp.gameObject.SetActive(true);
			var materials = cardTemplate.FieldEvolMeshTemp.materials;
			materials[1].mainTextureScale = _cardView.CardInfo.BaseParameter.EvolTilling;
			materials[1].mainTextureOffset = _cardView.CardInfo.BaseParameter.EvolOffset;

			// When the flag is set, the step ends only when SetUIParticleShader calls back for the
			// evolve frame effect. Otherwise it ends at once. SkillEvolveVfx passes false and
			// RecoveryEvolveVfx passes true.
			if (_setParticleShader)
			{
				GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(
					cardTemplate.FrameEffectEvolve,
					() => IsEnd = true
				);
			}
			else
			{
				IsEnd = true;
			}
		}
	}

	/// <summary>
	/// 戦場カードマスク演出
	/// </summary>
	public class FieldMaskCardInPlayVfx : VfxBase
	{
		private readonly IBattleCardView _cardView;

		public FieldMaskCardInPlayVfx(IBattleCardView cardView)
		{
			_cardView = cardView;
		}

		public override void Play()
		{
			base.Play();
			var cardTemplate = _cardView.CardTemplate;
			// フィールドスペルの見た目を表示
			cardTemplate.SkillIconTemp.gameObject.SetActive(true);
			cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(true);

			cardTemplate.CardWrapObjTemp.gameObject.SetActive(true);
			IsEnd = true;
		}
	}

	/// <summary>
	/// 入れ替え後の手札カードの見た目と移動を更新する
	/// </summary>
	public class MetamorphoseHandCardVfx : SequentialVfxPlayer
	{
		public MetamorphoseHandCardVfx(
			Skill_metamorphose.MetamorphoseCardPair cardPair,
			VfxBase morphVfx)
		{
			// Plays the supplied morph effect first, then hides texts on an opponent's card, then
			// refreshes the card's movability.
			BattleCardBase morphedCard = cardPair.newCard;

			Register(morphVfx);

			Register(InstantVfx.Create(() =>
			{
				// In watch battles, and for the player's own cards, the texts stay visible.
				if (!GameMgr.GetIns().IsWatchBattle && !morphedCard.IsPlayer)
				{
					HideEnemyCardMesh(morphedCard);
				}
			}));
			Register(InstantVfx.Create(() =>
			{
				morphedCard.BattleCardView.UpdateMovability();
			}));
		}

		private void HideEnemyCardMesh(BattleCardBase morphedCard)
		{
			var cardTemp = morphedCard.BattleCardView.CardTemplate;
			// 起動メッセージ周りのパーティクルが見えたらいやなので、テキスト系を隠しておこう
			cardTemp.NormalNameLabelTemp.enabled = false;
			morphedCard.BattleCardView.SetCostLabelEnable(false);

			// 手札にカードが見あたらない場合＝変身したカードが手札から引かれて起動メッセージが表示されている場合は、
			// ステータスも隠す
			if (morphedCard.SelfBattlePlayer.HandCardList.SingleOrDefault(c => c.Index == morphedCard.Index) == null)
			{
				cardTemp.NormalAtkLabelTemp.enabled = false;
				cardTemp.NormalLifeLabelTemp.enabled = false;
			}
		}
	}

	/// <summary>
	/// 入れ替え後の戦場カードの見た目と位置を更新する
	/// </summary>
	public class MetamorphoseInPlayCardVfx : SequentialVfxPlayer
	{
		public MetamorphoseInPlayCardVfx(
			Skill_metamorphose.MetamorphoseCardPair cardPair,
			VfxBase morphVfx)
		{
			BattleCardBase morphedCard = cardPair.newCard;
			BattleCardBase originalCard = cardPair.oldCard;

			// The new view is hidden and placed under the deck object at the old card's position
			// before InPlayView.Replacement swaps the two views. It stays hidden until the final
			// step.
			Register(InstantVfx.Create(() =>
			{
				// 変身後のカードを入れ替え元の古いカードの位置に戻してから
				morphedCard.BattleCardView.GameObject.SetActive(false);
				morphedCard.BattleCardView.GameObject.transform.position = originalCard.BattleCardView.GameObject.transform.position;
				morphedCard.BattleCardView.GameObject.transform.parent = BattleMgrBase.GetIns().GetBattlePlayer(morphedCard.IsPlayer).BattleView.SetDeck.transform;

				// 変身後のカードを入れ替え元の古いカードと置き変えます
				originalCard.SelfBattlePlayer.BattleView.InPlayView.Replacement(originalCard.BattleCardView, morphedCard.BattleCardView);
			}));

			// Units get the pre-evolve unit mask, and every other card gets the field mask.
			if (morphedCard.IsUnit)
			{
				Register(new NormalUnitMaskCardInPlayVfx(morphedCard.BattleCardView));
			}
			else
			{
				Register(new FieldMaskCardInPlayVfx(morphedCard.BattleCardView));
			}

			Register(morphVfx);

			// After the morph effect, the old view is hidden and moved under BanishParent, and the
			// new view switches to its in-play model. For units, the hand-style labels are
			// replaced by the in-play attack and life label parents. The new view is made visible
			// only at the end of this step.
			Register(InstantVfx.Create(() =>
			{
				originalCard.BattleCardView.GameObject.SetActive(false);
				// CardTemplate is fetched from the GameObject with GetComponent here, rather than
				// through the view's CardTemplate property.
				CardTemplate cardTemplate = morphedCard.BattleCardView.GameObject.GetComponent<CardTemplate>();
				cardTemplate.CardNormalTemp.gameObject.SetActive(false);
				cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(true);
				morphedCard.BattleCardView.InPlayModelActive = true;

				if (morphedCard.IsUnit)
				{
					cardTemplate.NormalAtkLabelTemp.gameObject.SetActive(false);
					cardTemplate.NormalLifeLabelTemp.gameObject.SetActive(false);
					cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
					cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(true);
				}

				// 最後にオリジナルのカードを削除して、終了させたい。（変身前のカードを持っていないので、こういう形で終わる）
				originalCard.BattleCardView.GameObject.transform.parent = originalCard.SelfBattlePlayer.BattleView.BanishParent.transform;

				morphedCard.BattleCardView.GameObject.SetActive(true);
				morphedCard.BattleCardView.GameObject.GetComponent<CardTemplate>().CardWrapObjTemp.gameObject.SetActive(true);
			}));
		}
	}
}
