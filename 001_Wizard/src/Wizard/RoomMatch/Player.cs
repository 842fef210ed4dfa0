/*
 * Holds one room-match participant's profile, readiness and match data, and turns room events into
 * callbacks. Each event method is virtual. Where the event affects readiness, it first updates
 * IsReady and then invokes the matching Action, so any listener already sees the new state.
 * Controllers drive these methods. Subclasses supply IsOwner and Deck.
 */
using System;
using System.Collections.Generic;
using Cute;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	public abstract class Player
	{
		/// <summary>
		/// One entry of MultiDeckList, giving the class, character and sleeve sent for one deck.
		/// </summary>
		public class MultiDeckSendInfo
		{
			public int classId;
			public int charaId;
			public long sleeveId;
		}

		/// <summary>
		/// Sentinel for LastEmoteId meaning no emote has been used yet.
		/// </summary>
		public const int EMOTE_NONE_ID = -1;
		/// <summary>
		/// Sentinel for OwnerWins and GuestWins until a received message supplies real counts.
		/// </summary>
		public const int NO_GET_WIN = -1;

		public bool IsValid
		{
			// ViewerId defaults to 0, so a player counts as valid only after an ID is assigned,
			// such as from "oppoId" when the opponent enters.
			get { return 0 != ViewerId; }
		}

		/// <summary>
		/// Only this class changes IsReady: Ready sets it, while CancelReady, SelectDeck,
		/// EnterRoom, ExitRoom, CreateRoom, CloseRoom, ForceCloseRoom and Clear reset it.
		/// </summary>
		public bool IsReady { get; private set; }

		public Action OnRoomReady;
		public Action OnStartBattle;
		public Action OnReady;
		public Action OnCancelReady;
		public Action OnSelectDeck;
		public Action OnSelectDeckOpen;
		public Action OnSelectDeckClose;
		public Action OnEnterRoom;
		public Action OnExitRoom;
		public Action OnKickRoom;
		public Action OnCreateRoom;
		/// <summary>ルーム解放の通知</summary>
		public Action OnCloseRoom;
		/// <summary>強制ルーム解放の通知</summary>
		public Action OnForceCloseRoom;
		public Action<int> OnEmote;
		public Action<List<object>> OnMultiDeck;
		public Action<List<DeckData>> OnMultiDeckListWatch;
		public Action<List<object>, List<object>> OnMultiDeckWatch;
		public Action OnMultiDeckRematch;
		public Action OnMultiDeckRematchDecide;
		public Action<DeckData> DraftDeck;
		public Action OnTwoPickDeckReset;

		/// <summary>
		/// Receives the raw message dictionary so the handler can read any fields it needs.
		/// </summary>
		public delegate void OnNotifyDelegate(Dictionary<string, object> received);

		public OnNotifyDelegate OnNotifyDeckCreateNumber;
		public Action<int> OnSetNotifyDeckCreateNumber;
		public Action<RoomConnectController.FirstTurn> OnFirstTurn;
		/// <summary>ルーム復帰の通知</summary>
		public Action<bool> OnRoomRecovery;

		public abstract bool IsOwner { get; }
		public long Emblem { get; set; }
		public int Degree { get; set; }
		public string Country { get; set; }
		public string Name { get; set; }
		public int BattlePoint { get; set; }
		public int MasterPoint { get; set; }
		public int Rank { get; set; }
		public int HighFormatRank { get; set; }
		public bool IsFriend { get; set; }
		public int ViewerId { get; set; }
		public bool IsOfficialUser { get; set; }
		public bool IsSameGuildMember { get; set; }
		public bool IsJoinGuild { get; set; }
		public int DeckCreateNumber { get; set; }
		public int[] CandiateClassIds { get; set; }
		public int SelectedClassId { get; set; }
		public int[] SelectedCardIds { get; set; }


		/// <summary>最後に使用したエモートID</summary>
		public int LastEmoteId = EMOTE_NONE_ID;
		/// <summary>オーナーの勝利数</summary>
		public int OwnerWins = NO_GET_WIN;
		/// <summary>ゲストの勝利数</summary>
		public int GuestWins = NO_GET_WIN;

		public abstract DeckData Deck { get; }

		public List<CandidateCard> CandidateCard { get; set; }
		//マルチデッキ用
		public List<MultiDeckSendInfo> MultiDeckList { get; set;}
		//マルチデッキリスト
		public bool[] MultiDeckWinList { get; set; }


		/// <summary>ゲームバトルのルーム画面に入室可能状態の通知</summary>
		public virtual void ReadyRoom()
		{
			OnRoomReady.Call();
		}

		/// <summary>ゲーム開始の通知</summary>
		public virtual void StartBattle()
		{
			OnStartBattle.Call();
		}

		/// <summary>準備完了の通知</summary>
		public virtual void Ready()
		{
			IsReady = true;
			OnReady.Call();
		}

		/// <summary>準備完了解除の通知</summary>
		public virtual void CancelReady()
		{
			IsReady = false;
			OnCancelReady.Call();
		}

		/// <summary>デッキ設定の通知</summary>
		public virtual void SelectDeck(DeckData deck)
		{
			// Choosing a deck drops readiness, so the player must confirm Ready again after any
			// deck change.
			IsReady = false;
			OnSelectDeck.Call();
		}

		/// <summary>デッキ設定中の通知</summary>
		public virtual void SelectDeckOpen()
		{
			OnSelectDeckOpen.Call();
		}

		/// <summary>デッキ設定終了の通知</summary>
		public virtual void SelectDeckClose()
		{
			OnSelectDeckClose.Call();
		}

		/// <summary>入室の通知</summary>
		public virtual void EnterRoom()
		{
			// A player who has just entered always starts unready.
			IsReady = false;
			OnEnterRoom.Call();
		}

		/// <summary>退出の通知</summary>
		public virtual void ExitRoom()
		{
			IsReady = false;
			OnExitRoom.Call();
		}

		/// <summary> 相手から追放された通知 </summary>
		public virtual void KickRoom()
		{
			OnKickRoom.Call();
		}

		/// <summary>ルーム作成完了の通知</summary>
		public virtual void CreateRoom()
		{
			IsReady = false;
			OnCreateRoom.Call();
		}

		/// <summary>ルーム解放の通知</summary>
		public virtual void CloseRoom()
		{
			IsReady = false;
			OnCloseRoom.Call();
		}

		/// <summary>強制ルーム解放の通知</summary>
		public virtual void ForceCloseRoom()
		{
			IsReady = false;
			OnForceCloseRoom.Call();
		}

		/// <summary>エモート使用の通知</summary>
		public virtual void Emote(int id)
		{
			OnEmote.Call(id);
		}

		public virtual void NotifyDeckCreateNumber(Dictionary<string, object> received)
		{
			// Null check here lets the notification go out even when no handler is attached.
			if(OnNotifyDeckCreateNumber != null)
			{
				OnNotifyDeckCreateNumber(received);
			}
		}

		public virtual void FirstTurnSetting(RoomConnectController.FirstTurn turn)
		{
			OnFirstTurn.Call(turn);
		}

		/// <summary>
		/// Resets readiness only. Profile, win counts, deck lists and callbacks are kept for the
		/// recreated room or after a kick.
		/// </summary>
		public void Clear()
		{
			IsReady = false;
		}
	}
}
