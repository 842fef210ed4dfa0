/*
 * Abstract base for room UIs that routes win counts, comments, ready labels, invite info and
 * opponent presence to two player displays, which subclasses must assign. Opponent arrival is
 * applied only after a frame has passed and the enemy display has finished loading, through a
 * single tracked coroutine, while departure is applied at once. The return-to-room setup does
 * nothing at this level.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// ルーム系UI（ゲストがセットアップしないUIを総括するクラス
	/// </summary>
	public abstract class RoomUIBase : RoomBase
	{
		/// <summary>
		/// Assigned by subclasses during display creation; the overrides below use them without
		/// null checks.
		/// </summary>
		protected RoomPlayerDisplayBase _roomDisplayBasePlayer;
		protected RoomPlayerDisplayBase _roomDisplayBaseEnemy;

		/// <summary>
		/// オーナーの情報部分
		/// </summary>
		protected RoomPlayerDisplayBase DisplayObjectOwner { get {return _roomDisplayBasePlayer;} }

		
		/// <summary>
		/// ゲストの情報部分
		/// </summary>
		protected RoomPlayerDisplayBase DisplayObjectGuest { get {return _roomDisplayBaseEnemy;} }



		//=================================================================
		//基底オーバーライド
		//=================================================================

		#region 基底オーバーライド

		/// <summary>
		/// ノードでセットアップ後に情報復帰（定義しなければしなくて良い）
		/// </summary>
		protected override IEnumerator SetupAfterNodeConnect(bool isBattleEnd)
		{
			// Loads the owner's player data and waits until the display has finished loading.
			_roomDisplayBasePlayer.SetPlayerData( RoomBase.ConnectController.OwnCtrl.Target );
		
			while( _roomDisplayBasePlayer.IsLoading == true ) yield return null;

		}


		// UIで勝利数を適用
		public override void SetPlayerWinCount( int win ) {
			_roomDisplayBasePlayer.SetWinCount( win );
		}

		public override void SetEnemyWinCount( int win ) {
			_roomDisplayBaseEnemy.SetWinCount( win );
		}


		// コメント系基盤
		protected override void PlayerCommentChange( int id ){
			_roomDisplayBasePlayer.ChangeComment( id );
		}

		protected override void EnemyCommentChange( int id ){
			_roomDisplayBaseEnemy.ChangeComment( id );
		}


		public override void PlayerCommentReset(){
			_roomDisplayBasePlayer.ResetComment( );
		}

		public override void EnemyCommentReset(){
			_roomDisplayBaseEnemy.ResetComment( );
		}

		// UIレディー表示
		protected override void OnPlayerEventOwnReady()
		{
			// Owner and opponent ready/cancel labels share the same text keys.
			DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0022"));
		}


		// UIレディーキャンセル表示
		protected override void OnPlayerEventOwnReadyCancel()
		{
			// ダイアログを「Not Ready」に
			DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
		}
		

		// 相手のレディー表示
		protected override void OnPlayerEventOpponentReady()
		{
			_roomDisplayBaseEnemy.SetReadyLabel(Data.SystemText.Get("RoomBattle_0022"));
		}


		// 相手のレディーキャンセル表示
		protected override void OnPlayerEventOpponentReadyCancel()
		{
			_roomDisplayBaseEnemy.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
		}

		/// <summary>
		/// ゲストの情報を表示したら
		/// </summary>
		public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
		{
			// 情報セット
			_roomDisplayBaseEnemy.SetInviteDisplay(friend);
			// The kick button is hidden while the guest slot shows an invited visitor.
			_roomDisplayBaseEnemy.HideKickButton();

            yield return null;
		}


		#endregion

		//=================================================================
		//派生オーバーライド
		//=================================================================
		#region 派生オーバーライド

		// コルーチン管理
		private Coroutine _onChangeExistCoroutine = null;

		/// <summary>
		/// 在室する
		/// </summary>
		protected override void OnChangeExistOpponent(bool exist , bool beforeValue)
		{
			// 直前が処理中なら止めておく
			if(_onChangeExistCoroutine != null)
			{
				// Stopping the previous coroutine means that if true then false arrive quickly,
				// false applies at once and the stopped wait cannot later overwrite it with true.
				StopCoroutine(_onChangeExistCoroutine);
			}

			// 在室判定は遅延が必要になる
			if(exist)
			{
				// コルーチン開始
				_onChangeExistCoroutine = StartCoroutine(WaitResourceLoadAndSetExistEnemy(exist));
			}
			else
			{
				_roomDisplayBaseEnemy.SetExistEnemy(exist);
			}
			
		}

		/// <summary>
		/// Waits the resource load and set exist enemy.
		/// </summary>
		/// <returns>The resource load and set exist enemy.</returns>
		/// <param name="exist">If set to <c>true</c> exist.</param>
		private IEnumerator WaitResourceLoadAndSetExistEnemy(bool exist)
		{
			// One frame is skipped before the loading check, then the loop waits until the enemy
			// display stops loading.
			yield return null;
			while( _roomDisplayBaseEnemy.IsLoading == true ) yield return null;
			
			// 在室判定はここ
			_roomDisplayBaseEnemy.SetExistEnemy(exist);
		}

		
		/// <summary>
		/// ノードの更新通知を受けた
		/// </summary>
		protected override void OnPlayerEventOpponentEnterRoom()
		{
			// Pushes the opponent's player data into the guest display.
			_roomDisplayBaseEnemy.SetPlayerData(RoomBase.ConnectController.OppoCtrl.Target);
		}

		#endregion
	
		/// <summary>
		/// 基本は無視させておく
		/// 戻ってきたの時のセットアップ
		/// </summary>
		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd) { yield break; }
	}
}
