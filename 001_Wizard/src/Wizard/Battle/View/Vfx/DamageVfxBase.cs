/*
 * Shared machinery for floating damage or heal numbers over a card. The constructor queues loading
 * of the subclass's effect prefab and the setup of its UI particle shader, whose callback sets
 * IsLoadEnd. Subclasses then queue a step that starts StartShowValue as a coroutine. That
 * coroutine clones the prefab and calls the overridable SetupNumberAnimation to lay out the digit
 * particles. It then holds class-card numbers at a fixed offset for 2.5 s, destroys the clone and
 * raises OnEndAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using static Cute.Toolbox;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// ダメージ表示の抽象
	/// </summary>
	public abstract class DamageVfxBase : SequentialVfxPlayer, IEffectVfx
	{
		#region Consts

		private const float					DAMAGE_ANIMATION_LENGTH			= 2.5f;
		private const float					DAMAGE_TEXT_MARGIN				= 0.26f;
		private const int					DAMAGE_MAX_VALUE				= 9999;
		private const int					TEXTURE_SHEET_MAX				= 16;
		private const float					PLAYER_CLASS_DAMAGE_EFFECT_POSITION = 0.40f;
		private const float					ENEMY_CLASS_DAMAGE_EFFECT_POSITION = 0.3f;

		#endregion

		#region Events

		public event Action<int> OnStartAnimation;

		public event Action OnEndAnimation;

		#endregion

		#region Fields

		/// <summary>
		/// The base constructor reads this, so overrides run before derived fields are initialised
		/// and must not depend on them; the overrides shown return literals.
		/// </summary>
		protected abstract string			_effectName						{ get; }

		protected BattleMgrBase				_battleMgr;

		protected readonly IBattleCardView	_targetCardView;

		/// <summary>
		/// A clone of _damageEffect made for each playback, with one particle-system child per
		/// digit position.
		/// </summary>
		private GameObject					_numberObject					= null;

		/// <summary>
		/// エフェクトオブジェクト
		/// </summary>
		private GameObject					_damageEffect					= null;

		/// <summary>
		/// ロード完了しているかどうか
		/// </summary>
		private bool						IsLoadEnd						= false;

		#endregion

		#region Properties

		/// <summary>
		/// 開始位置
		/// </summary>
		protected virtual Vector3 StartPosition
		{
			// Falls back to the world origin when there is no card view or wrap object.
			get
			{
				if(this._targetCardView == null || this._targetCardView.CardWrapObject == null)
				{
					return Vector3.zero;
				}
				else
				{
					return this._targetCardView.CardWrapObject.transform.position;
				}
			}
		}
		
		/// <summary>
		/// ダメージ表示の演出が終了しているかどうか
		/// </summary>
		public bool IsEffectEnd { get; protected set; }

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Constructor
		/// </summary>
		protected DamageVfxBase(IBattleCardView targetCardView)
		{
			_battleMgr = BattleMgrBase.GetIns ();
			_targetCardView = targetCardView;
			// This path feeds the wait-for-load step. The prefab itself is loaded in the instant
			// step queued after it.
			string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(_effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false);
			this.Register(new WaitLoadResourceVfx(effectPath, null));
			this.Register(InstantVfx.Create(() =>
			{
				//エフェクトをUI上にセットする
				this._damageEffect = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(this._effectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
				EffectMgr effectMgr = GameMgr.GetIns().GetEffectMgr();
				effectMgr.SetUIParticleShader(this._damageEffect, ()=> { this.IsLoadEnd = true; }, false, false);
			}));
		}
			
		protected IEnumerator StartShowValue(int value)
		{
			// IsEnd is already true while this coroutine keeps running for up to 2.5 s.
			this.IsEnd = true;

			//リカバリー中ならエフェクトを出さない
			if(BattleMgrBase.GetIns().IsRecovery)
			{
				// During recovery no object is created, but both events still fire with the value
				// so that listeners get their usual calls.
				OnStartAnimation.Call(value);
				OnEndAnimation.Call();
				yield break;
			}

			if (!this.IsLoadEnd)
			{
				//Loadが終わるまで待つ
				yield return null;
			}

			//エフェクトを表示する
			this._numberObject = GameObject.Instantiate(this._damageEffect);
			this._numberObject.transform.parent = GameMgr.GetIns().GetEffectMgr().EffectContainer.transform;
			this.SetupNumberAnimation(value);
			float startTime = Time.time;
			// The loop stops early if the clone has been destroyed elsewhere, for example by
			// DestroyEffect.
			while (Time.time < startTime + DAMAGE_ANIMATION_LENGTH)
			{
				if(this._numberObject == null)
				{
					//オブジェクトが破棄されていたら抜ける
					break;
				}
				Vector3 targetPosition = this._numberObject.transform.position;
				// Only class cards are repositioned: 0.40 above StartPosition for the player and
				// 0.3 below it for the enemy. This is recomputed every frame; other cards keep the
				// position set in SetupNumberAnimation.
				if (this._targetCardView.CardInfo.IsClass)
				{
					if(this._targetCardView.CardInfo.IsPlayer)
					{
						targetPosition.y = StartPosition.y + PLAYER_CLASS_DAMAGE_EFFECT_POSITION;			
					}
					else
					{
						targetPosition.y = StartPosition.y - ENEMY_CLASS_DAMAGE_EFFECT_POSITION;
					}
				}
				this._numberObject.transform.position = targetPosition;

				yield return null;
			}
			if(this._numberObject != null)
			{
				GameObject.Destroy(this._numberObject);
			}

			OnEndAnimation.Call();
		}
		/// <summary>
		/// 値の表示の終了 (派生クラスでオーバーライド可能)
		/// </summary>
		protected virtual void HideValue()
		{
			// Only sets IsEffectEnd; nothing is destroyed here.
			this.IsEffectEnd = true;
		}

		protected virtual void SetupNumberAnimation(int value)
		{
			// Incremented for each number shown and used as the sorting order, so later numbers
			// draw over earlier ones.
			_battleMgr.DamageCount++;
			_numberObject.transform.position = StartPosition;
			_numberObject.SetActive(true);
			// The magnitude is capped at 9999, so a negative value shows as positive digits.
			int clampedValue = Mathf.Min ( Mathf.Abs(value), DAMAGE_MAX_VALUE);
			List<ParticleSystem> numberParticles = new List<ParticleSystem>();
			for (int i = 0; i < _numberObject.transform.childCount; i++)
			{
				numberParticles.Add(_numberObject.transform.GetChild(i).GetComponent<ParticleSystem>());
			}

			for (int i = 0; i < numberParticles.Count; i++)
			{
				Transform t = numberParticles[i].transform;
				int mLength = MotionUtils.GetDigit(clampedValue);
				if (i < mLength)
				{
					// Child i shows digit i counted from the ones place: for 123, children 0, 1
					// and 2 get 3, 2 and 1. The start frame is the digit divided by the 16 frames
					// of the sheet.
					float num = (Mathf.Floor(clampedValue / Mathf.Pow(10, i)) % 10);
					var textureSheetModule = numberParticles[i].textureSheetAnimation;
					textureSheetModule.startFrame = new ParticleSystem.MinMaxCurve(num / TEXTURE_SHEET_MAX);
					float pX = 0;

					ParticleSystemRenderer renderer = numberParticles[i].GetComponent<ParticleSystemRenderer>();
					// Centres the digits around x = 0 with the ones digit on the right. For
					// mLength 3 the offsets are 0.26, 0 and -0.26.
					pX = i * (-DAMAGE_TEXT_MARGIN) + mLength * DAMAGE_TEXT_MARGIN * 0.5f - 0.13f;
					t.localPosition = new Vector3(pX, t.localPosition.y, t.localPosition.z);
					//表示順を正しくするためにレンダーキューを変更する
					renderer.sortingOrder = this._battleMgr.DamageCount;
					t.gameObject.SetActive(true);
				}
				else
				{
					// Children past the digit count are hidden. Digits beyond the last child are
					// never shown, so four children are needed to show 9999.
					t.gameObject.SetActive(false);
				}
			}
			OnStartAnimation.Call(value);
		}

		public void UpdateEffect()
		{
		}

		public void RemoveCheck()
		{
		}

		/// <summary>
		/// エフェクトの破棄
		/// </summary>
		public void DestroyEffect()
		{
			//ダメージテキストを削除する
			GameObject.Destroy(this._numberObject);
		}
		#endregion
	}
}
