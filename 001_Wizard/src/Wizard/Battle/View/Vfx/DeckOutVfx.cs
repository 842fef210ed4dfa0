/*
 * Deck-out animations for the player and the enemy, each built as two sequences in the
 * constructor. The first takes a card object from that side's holder, flies it toward the camera,
 * throws it aside while tinting it red, then hides it. The second spawns a deck-out effect on that
 * side's class card and shakes the camera. The two classes differ only in the holder, the exit
 * position and the sign of the rotations.
 */
using cn = EffectMgr.EffectType;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class PlayerDeckOutVfx :SequentialVfxPlayer
	{
		private BattlePlayer _battlePlayer;
		private BattleMgrBase _battleMgr;

		public PlayerDeckOutVfx(BattlePlayer battlePlayer, BattleMgrBase battleMgr){
			_battlePlayer = battlePlayer;
			_battleMgr = battleMgr;

			// Shared by the lambdas below. The first step assigns it and the later steps read it,
			// so they depend on running after that step.
			GameObject card = null;

			Register(SequentialVfxPlayer.Create(
				InstantVfx.Create(()=>{
					//プレイヤーのカードを取得
					card = _battleMgr.CardHolder.transform.GetChild(_battleMgr.GetMaxDeckCount(true)).gameObject;
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
					// Reparented to the battle container, so the local positions below are in that
					// container's space rather than the holder's.
					card.transform.parent = _battleMgr.BtlContainer.transform;
					MotionUtils.SetLayerAll(card.gameObject, 31);
					// Both tweens last 1 s, matching the WaitVfx that follows, so the exit move
					// starts as this one ends.
					iTween.MoveTo (
						card.gameObject,
						iTween.Hash (
							"position",new Vector3(180f, -100f,-500f),
							"time",1f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInOutExpo
						)
					);
					iTween.RotateTo(
						card.gameObject,
						iTween.Hash(
							"rotation",new Vector3(-10f,0f,0f),
							"time",1f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInOutExpo
						)
					);
				}),
				WaitVfx.Create(1.0f),
				InstantVfx.Create(()=>{

					// The exit move eases in over 0.5 s toward (500, 50, -200) while rolling to
					// -40 degrees and fading to red. The card is deactivated after the 0.5 s wait.
					iTween.MoveTo (
						card.gameObject,
						iTween.Hash (
							"position",new Vector3(500f, 50f,-200f),
							"time",0.5f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInExpo
						)
					);
					iTween.RotateTo(
						card.gameObject,
						iTween.Hash(
							"rotation",new Vector3(-10f,0f,-40f),
							"time",0.5f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInExpo
						)
					);
					//色を変える
					TweenColor.Begin(card.gameObject, 0.5f,Color.red);
				}),
				WaitVfx.Create(0.5f), 
				InstantVfx.Create(()=>{
					card.SetActive(false);
				})
			));

			// This sequence is registered after the card animation. ShakeCamera and ShakeComplete
			// are called while the constructor runs and return the steps to queue, with a 0.5 s
			// wait between them.
			Register(SequentialVfxPlayer.Create(
				InstantVfx.Create(()=>{
					// The effect is skipped during recovery, but the camera shake in this sequence
					// still runs.
					if(!BattleMgrBase.GetIns().IsRecovery)
					{
						GameObject effect = (GameMgr.GetIns().GetEffectMgr()as EffectMgr).Start(
								cn.CMN_CLASS_DECKOUT_1,
								_battlePlayer.Class.BattleCardView.GameObject.transform.position,
								null
							).GetGameObjIns();
						// Tilted +40 degrees around Z, the mirror of the enemy version's -40.
						effect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,40));
					}
				}),
				WaitVfx.Create(0.1f), 
				battlePlayer.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f, 0), 
				WaitVfx.Create(0.5f), 
				battlePlayer.BattleCamera.ShakeComplete()				
			));
		}
	}

	public class EnemyDeckOutVfx :SequentialVfxPlayer
	{
		private BattleEnemy _battleEnemy;
		private BattleMgrBase _battleMgr;
		public EnemyDeckOutVfx(BattleEnemy battleEnemy, BattleMgrBase battleMgr){
			_battleEnemy = battleEnemy;
			_battleMgr = battleMgr;

			GameObject card = null;

			Register(SequentialVfxPlayer.Create(
				InstantVfx.Create(()=>{
					//敵のカードを取得
					card = _battleMgr.ECardHolder.transform.GetChild(_battleMgr.GetMaxDeckCount(false)).gameObject;
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CLASS_DECKOUT_1);
					card.transform.parent = _battleMgr.BtlContainer.transform;
					MotionUtils.SetLayerAll(card.gameObject, 31);
					iTween.MoveTo (
						card.gameObject,
						iTween.Hash (
							"position",new Vector3(180f, -100f,-500f),
							"time",1f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInOutExpo
						)
					);
					iTween.RotateTo(
						card.gameObject,
						iTween.Hash(
							"rotation",new Vector3(-10f,0f,0f),
							"time",1f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInOutExpo
						)
					);
				}),
				WaitVfx.Create(1.0f),
				InstantVfx.Create(()=>{

					// The enemy exit goes to (550, -100, -150) and rolls to +40 degrees, mirroring
					// the player's -40.
					iTween.MoveTo (
						card.gameObject,
						iTween.Hash (
							"position",new Vector3(550f, -100f,-150f),
							"time",0.5f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInExpo
						)
					);
					iTween.RotateTo(
						card.gameObject,
						iTween.Hash(
							"rotation",new Vector3(-10f,0f,40f),
							"time",0.5f,
							"islocal",true,
							"easetype",iTween.EaseType.easeInExpo
						)
					);
					//色を変える
					TweenColor.Begin(card.gameObject, 0.5f,Color.red);
				}),
				WaitVfx.Create(0.5f), 
				InstantVfx.Create(()=>{
					card.SetActive(false);
				})
			));

			Register(SequentialVfxPlayer.Create(
				InstantVfx.Create(()=>{
					if(!BattleMgrBase.GetIns().IsRecovery)
					{
						GameObject effect = (GameMgr.GetIns().GetEffectMgr()as EffectMgr).Start(
								cn.CMN_CLASS_DECKOUT_1,
								_battleEnemy.Class.BattleCardView.GameObject.transform.position,
								null
							).GetGameObjIns();
						// Rotated -40 degrees, mirroring the player's +40.
						effect.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-40));
					}
				}),
				WaitVfx.Create(0.1f), 
				battleEnemy.BattleCamera.ShakeCamera(Vector3.one * 0.2f, 0.5f, 0), 
				WaitVfx.Create(0.5f), 
				battleEnemy.BattleCamera.ShakeComplete()				
			));

		}
	}
}
