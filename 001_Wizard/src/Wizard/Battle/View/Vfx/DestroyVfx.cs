/*
 * Chooses and plays a card's destruction effect. DestroyVfx holds the view and the resource
 * manager and provides helpers for choosing effect and sound files from the death flags, for the
 * fallback break sound, and for unloading evolved card images. DestroyInPlayCardVfx queues voice
 * and effect loading, then plays the voice, effect and sound. It then hides the card, removes it
 * from the field view, moves it under the cemetery and unloads resources.
 */
using UnityEngine;
using Cute;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 破壊演出
	/// </summary>
	public abstract class DestroyVfx : VfxWithLoadingSequential
	{
		#region Consts

		public class FileNamePair
		{
			public string ObjectFileName { get; private set; }
			
			public string SeFileName { get; private set; }

			/// <summary>
			/// The sound name is derived from the effect name: cmn_card_destroy_9 gives
			/// se_cmn_card_destroy_9.
			/// </summary>
			public FileNamePair(string baseName)
			{
				this.ObjectFileName = baseName;
				this.SeFileName = "se_" + baseName;
			}

			public FileNamePair(string objectFileName, string seFileName)
			{
				this.ObjectFileName = objectFileName;
				this.SeFileName = seFileName;
			}
		}

		protected const float   BANISH_WAIT_TIME	= 0.5f;

		#endregion

		#region Fields

		protected readonly IBattleCardView _view;
		protected readonly IBattleResourceMgr   _resourceMgr;

		#endregion

		#region Constructors

		protected DestroyVfx(IBattleCardView view, IBattleResourceMgr resourceMgr)
		{
			this._view = view;
			this._resourceMgr = resourceMgr;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Only evolved cards unload their image material. Other cards get the shared NullVfx, so
		/// callers can always queue the result.
		/// </summary>
		protected VfxBase CreateUnloadResourceVfx()
		{
			if(!this._view.CardInfo.IsEvolution)
			{
				return NullVfx.GetInstance();
			}
			return this._resourceMgr.UnloadCardImageMaterial(this._view.CardInfo.CardId, this._view.CardInfo.IsEvolution, this._view.CardInfo.IsUnit);
		}

		/// <summary>
		/// 死に方に応じた演出エフェクトのファイル名を取得する。
		/// </summary>
		/// <param name="deathTypes">死に方</param>
		/// <returns>演出エフェクトのファイル名</returns>
		protected FileNamePair GetDestroyEffectFileNames(BattleCardBase.DeathTypeInformation deathTypes, BattleCardView battleCardView)
		{
			// The first matching flag wins, in the order BurialRite, BanishDestroy, WhenDestroy,
			// DestroyedByKiller, MysteriesDestroy. For example, WhenDestroy plus DestroyedByKiller
			// with no card path gives cmn_card_destroy_4, while DestroyedByKiller alone gives
			// cmn_card_destroy_2.
			if(deathTypes.BurialRite)
			{
				return new FileNamePair("cmn_card_destroy_9");
			}
			else if(deathTypes.BanishDestroy)
			{
				return new FileNamePair("cmn_card_destroy_6");
			}
			else if(deathTypes.WhenDestroy)
			{
				// A card's own destroy effect path overrides the generic WhenDestroy variants, and
				// its sound becomes se_ plus that path.
				string fileName = battleCardView.CardInfo.BaseParameter.DestroyEffectPath;
				if(!string.IsNullOrEmpty(fileName))
				{
					return new FileNamePair(fileName);
				}
				else if(deathTypes.DestroyedByKiller)
				{
					return new FileNamePair("cmn_card_destroy_4");
				}
				else if(deathTypes.ChantDestroy)
				{
					return new FileNamePair("cmn_card_destroy_5");
				}
				else if(deathTypes.MysteriesDestroy)
				{
					return new FileNamePair("cmn_card_destroy_8");
				}
				else
				{
					return new FileNamePair("cmn_card_destroy_3");
				}
			}
			else if(deathTypes.DestroyedByKiller)
			{
				return new FileNamePair("cmn_card_destroy_2");
			}
			else if(deathTypes.MysteriesDestroy)
			{
				return new FileNamePair("cmn_card_destroy_8");
			}
			else
			{
				// The only pair without a sound file.
				return new FileNamePair("cmn_card_destroy_1", null);
			}
		}
		protected void PlayDestroySE(BattleCardBase.DeathTypeInformation deathTypes)
		{
			// The generic break sound plays only when none of these five flags is set. A plain
			// death with no flags gets it; a killer death does not.
			if (deathTypes.BanishDestroy || deathTypes.WhenDestroy || deathTypes.DestroyedByKiller || deathTypes.ChantDestroy || deathTypes.MysteriesDestroy) return;
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BREAK_CHARACTER);
		}
		#endregion
	}

	/// <summary>
	/// フィールド上のカードが破壊された時の演出
	/// </summary>
	public class DestroyInPlayCardVfx : DestroyVfx
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="targetToDestroyView">破壊するカードの描画用スクリプト</param>
		/// <param name="deathTypes">死に方</param>
		/// <param name="battlePlayerBase">破壊するカードの持ち主</param>
		public DestroyInPlayCardVfx(BattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// During recovery nothing is registered, so this vfx leaves the card object untouched.
			if(BattleMgrBase.GetIns().IsRecovery)
			{
				return;
			}
			this.RegisterToLoadingVfx(new WaitLoadVoiceResourceVfx(targetToDestroyView, targetToDestroyView.VoiceInfo.VoiceId));

			this.RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// The voice loaded in the loading phase plays only when the view allows a death
				// voice. Which line plays depends on the evolution and earth rite state.
				if (targetToDestroyView.playVoiceOnDeath)
				{
					PlayCRISoundVfx DestroyVoice = new PlayCRISoundVfx(targetToDestroyView, targetToDestroyView.VoiceInfo.GetDestroyVoice(targetToDestroyView.CardInfo.IsEvolution, targetToDestroyView.CardInfo.IsExecutedEarthRite).Voice);
					DestroyVoice.Play();
				}
			}));

			// 破壊エフェクト
			DestroyVfx.FileNamePair objectFileNames = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
			LoadAndPlayEffectVfx loadAndPlayVfx = new LoadAndPlayEffectVfx(objectFileNames.ObjectFileName, objectFileNames.SeFileName, targetToDestroyView.Transform, 0f);
			this.RegisterToLoadingVfx(loadAndPlayVfx.LoadingVfx);
			// The effect and the destroy sound start together.
			this.RegisterToMainVfx(ParallelVfxPlayer.Create(loadAndPlayVfx.MainVfx, InstantVfx.Create(() => this.PlayDestroySE(deathTypes))));

			// 非表示、描画表示の変更
			this.RegisterToMainVfx(
				InstantVfx.Create(() =>
				{
					targetToDestroyView.GameObject.SetActive(false);
					// RemoveCardFromView gets 0.1, the same length as the wait that follows before
					// the card is reparented to the cemetery.
					battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView, 0.1f);
				})
			);

			//ビジュアルを修正した後に墓地に送る演出
			this.RegisterToMainVfx(WaitVfx.Create(0.1f));
			RegisterToMainVfx(InstantVfx.Create(()=>{targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;}));

			// リソース開放
			this.RegisterToMainVfx(this.CreateUnloadResourceVfx());
		}

		#endregion
	}
}
