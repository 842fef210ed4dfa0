/*
 * Mirrors a 2Pick draft that is being watched. A coroutine checks the TwoPickWatchData held by the
 * watching player controller every frame and moves the room's 2Pick UI through class selection,
 * card selection and the finished deck. WatchState first waits for a nonzero SeqenceNo and for
 * OnRoomUISetupFinish. StepSet then picks the starting step from whatever draft data has already
 * arrived, so a watcher who joins mid-draft lands on the matching screen. The flags in
 * TwoPickWatchData are one-shot signals that the loop clears or resets after acting on them. The
 * Set methods copy watch data into the shared Data.RoomTwoPickInfo and Data.TwoPickInfo before
 * each UI transition.
 */
using UnityEngine;
using System.Collections;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using System.Collections.Generic;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// 2PICK観戦処理
    /// </summary>
    public class TwoPickWatch : MonoBehaviour
    {
        /// <summary>
        /// The Direct and Init steps each run for one frame to build the screen for the current
        /// stage, then hand over to the step that follows them. The reset check in WatchState
        /// compares steps with &gt;, so any new value must keep this order.
        /// </summary>
        public enum WatchStep
        {
            RoomDeckNone = 0,
            ClassSelectDirect,
            ClassSelect,
            CardSelectDirect,
            CardSelect,
            RoomDeckCreatedInit,
            RoomDeckCreated,
        }

        public WatchStep Step { get; set; }

        /// <summary>
        /// 2PICKpick対象
        /// </summary>
        [SerializeField]
        private RoomTwoPickDeckSelect _roomTwoPickUI;

        /// <summary>
        /// Assigned only in WatchState. Every other method reads its TwoPickData, so they may run
        /// only after WatchState has set this field.
        /// </summary>
        private PlayerControllerForWatching _watchPlayer;
        /// <summary>
        /// Set by SetCardData when the last pick is sent and the deck holds 30 cards. CardSelect
        /// then switches the UI to the finished deck instead of loading another pick. Cleared by
        /// ResetDeck.
        /// </summary>
        protected bool _isDeckCompleted;
        /// <summary>
        /// The PickGetTurn the UI is currently showing. CardSelect advances the UI only when the
        /// watched turn differs from this value or the deck is complete.
        /// </summary>
        protected int _pickPlayTurn;
        /// <summary>
        /// Set once by OnRoomUISetupFinish. WatchState does not touch the UI until this is true.
        /// </summary>
        private bool _roomSetupFinish = false;


        //------------------------------------------------------------------

        /// <summary>
        /// Setup結果通知
        /// </summary>
        public void OnRoomUISetupFinish()
        {
            _roomSetupFinish = true;
        }


        /// <summary>
        /// 状態監視(観戦)
        /// </summary>
        /// <returns></returns>
        public IEnumerator WatchState()
        {
            // The room's own controller must be a PlayerControllerForWatching; the as cast gives
            // null for any other type.
            _watchPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForWatching;
            
            // Waits one frame at a time, first until SeqenceNo leaves 0 and then until the room UI
            // reports setup, so no draft state is pushed into UI that is not built yet.
            while (_watchPlayer.SeqenceNo == 0)
            {
                yield return null;
            }

            while (!_roomSetupFinish)
            {
                yield return null;
            }
            // デッキ作成ボタンは無効化しておく
            _roomTwoPickUI.Set2PickWatchDeckButton(false);
            // Starts from an empty RoomTwoPickInfo so that the Set methods fill it only from this
            // watch session's data.
            Data.RoomTwoPickInfo = new RoomTwoPickInfo();
            // Picks the starting step from the data already received. If nothing has arrived yet,
            // Step keeps its default of RoomDeckNone.
            StepSet();

            while (true)
            {
                // Re-derives the step from the current data, then clears the flag so the
                // re-derivation happens only once per signal.
                if (_watchPlayer.TwoPickData.IsBeginDeckStart)
                {
                    StepSet();
                    _watchPlayer.TwoPickData.IsBeginDeckStart = false;
                }
                // Past ClassSelectDirect, a reset throws away all watch data and room info, clears
                // deck progress, tells the UI the opponent left, and returns to RoomDeckNone. The
                // new TwoPickWatchData starts with IsReset false, which is what ends the reset. At
                // RoomDeckNone or ClassSelectDirect the reset is simply dropped.
                if (_watchPlayer.TwoPickData.IsReset)
                {
                    if (Step > WatchStep.ClassSelectDirect)
                    {
                        _watchPlayer.TwoPickData = new TwoPickWatchData();
                        Data.RoomTwoPickInfo = new RoomTwoPickInfo();
                        ResetDeck();
                        _roomTwoPickUI.OnEnemyExitRoom();
                        Step = WatchStep.RoomDeckNone;
                    }
                    else
                    {
                        _watchPlayer.TwoPickData.IsReset = false;
                    }
                }
                // A retry disables the deck button and clears completion and turn tracking, but
                // leaves Step unchanged.
                if (_watchPlayer.TwoPickData.IsRetryDeckCreate)
                {
                    _roomTwoPickUI.Set2PickWatchDeckButton(false);
                    ResetDeck();
                    _watchPlayer.TwoPickData.IsRetryDeckCreate = false;
                }

                // 各処理をのシーケンスを進める
                switch (Step)
                {
                    // ルーム情報が確定していないクラス未選択状態
                    case WatchStep.RoomDeckNone:
                        // Candidate classes lead to class selection. Without them, a received deck
                        // jumps straight to the finished-deck setup.
                        if (_watchPlayer.TwoPickData.CandidateClassIds != null)
                        {
                            Step = WatchStep.ClassSelectDirect;
                        }
                        else if (_watchPlayer.TwoPickData.IsReceiveDeck)
                        {
                            Step = WatchStep.RoomDeckCreatedInit;
                        }
                        break;

                    // クラス候補を取得してクラス選択画面へ直接移行
                    case WatchStep.ClassSelectDirect:
                        // Runs for one frame: it copies the class candidates and opens class
                        // selection from the room screen.
                        SetCandidateClassData();
                        _roomTwoPickUI.MoveFromRoomToClassSelect(null);
                        Step = WatchStep.ClassSelect;
                        break;

                    // クラス選択処理
                    case WatchStep.ClassSelect:
                        // Waits until the UI objects exist and a class has been chosen, where 0
                        // means none yet. The class and card data are then filled in before the UI
                        // moves to card selection.
                        if (_roomTwoPickUI.isCreateObject && _watchPlayer.TwoPickData.SelectedClassId != 0)
                        {
                            Step = WatchStep.CardSelect;
                            SetClassData();
                            SetCardData();
                            _roomTwoPickUI.MoveFromClassToCardSelect();
                        }
                        break;

                    // Entry point for a watcher who joins during card picking. It builds the class
                    // and card data, opens card selection for the chosen class, and loads any
                    // cards already picked.
                    case WatchStep.CardSelectDirect:
                        SetClassData();
                        SetCardData();
                        _roomTwoPickUI.MoveFromRoomToCardSelect(Data.TwoPickInfo.classInfo.selectedClassId);
                        if (Data.RoomTwoPickInfo.deckData.cardIds.Length > 0)
                        {
                            List<int> pickedCardids = new List<int>();
                            pickedCardids.AddRange(Data.RoomTwoPickInfo.deckData.cardIds);
                            _roomTwoPickUI.CardLoad(pickedCardids, false);
                        }
                        Step = WatchStep.CardSelect;
                        // Records the turn now on screen, so CardSelect reacts only to later
                        // changes in PickGetTurn.
                        _pickPlayTurn = _watchPlayer.TwoPickData.PickGetTurn;
                        break;

                    // カード選択処理
                    case WatchStep.CardSelect:
                        // Card updates wait until the selection UI has created its objects.
                        if (_roomTwoPickUI.isCreateObject)
                        {
                            CardSelect();
                        }
                        break;

                    // カード選択終了
                    case WatchStep.RoomDeckCreatedInit:
                        // Fills the class and deck data, enables the deck button, then idles in
                        // RoomDeckCreated.
                        SetClassData();
                        SetCardData();
                        _roomTwoPickUI.Set2PickWatchDeckButton(true);
                        Step = WatchStep.RoomDeckCreated;
                        break;

                    // カード選択終了
                    case WatchStep.RoomDeckCreated:
                        // Nothing happens at this step. Only the reset flag checked at the top of
                        // the loop leaves it.
                        break;
                }

                // The loop makes one pass per frame and has no exit of its own.
                yield return null;
            }
        }


        /// <summary>
        /// ステップ決定
        /// </summary>
        protected void StepSet()
        {
            // The three checks run in order, and each later match overrides the earlier one. For
            // example, candidates present, class 3 selected and a 12-card deck gives
            // CardSelectDirect; the same with a 30-card deck gives RoomDeckCreatedInit. Each match
            // also clears IsReset so that a pending reset does not undo the entry. If nothing
            // matches, Step is left as it was.
            if (_watchPlayer.TwoPickData.CandidateClassIds != null)
            {
                Step = WatchStep.ClassSelectDirect;
                _watchPlayer.TwoPickData.IsReset = false;
            }
            if (_watchPlayer.TwoPickData.SelectedClassId != 0)
            {
                Step = WatchStep.CardSelectDirect;
                _watchPlayer.TwoPickData.IsReset = false;
            }
            if (_watchPlayer.TwoPickData.Deck != null && _watchPlayer.TwoPickData.Deck.cardIds.Length == 30)
            {
                Step = WatchStep.RoomDeckCreatedInit;
                _watchPlayer.TwoPickData.IsReset = false;
            }
        }


        /// <summary>
        /// クラス候補のデータのみセットする
        /// </summary>
        protected void SetCandidateClassData()
        {
            // Copies the candidate class ids into a new array. It also replaces classInfo,
            // dropping any earlier selection. The character reads below need CandidateCharacterIds
            // to hold at least three entries.
            Data.RoomTwoPickInfo.candidateClassIds = new int[_watchPlayer.TwoPickData.CandidateClassIds.Length];
            Data.TwoPickInfo.classInfo = new CandidateClass();
            _watchPlayer.TwoPickData.CandidateClassIds.CopyTo(Data.RoomTwoPickInfo.candidateClassIds, 0);
            Data.TwoPickInfo.classInfo.charaId1 = _watchPlayer.TwoPickData.CandidateCharacterIds[0];
            Data.TwoPickInfo.classInfo.charaId2 = _watchPlayer.TwoPickData.CandidateCharacterIds[1];
            Data.TwoPickInfo.classInfo.charaId3 = _watchPlayer.TwoPickData.CandidateCharacterIds[2];
        }

        
        /// <summary>
        /// クラスデータセット
        /// </summary>
        protected void SetClassData()
        {
            // A fresh CandidateClass drops the candidate character ids, leaving only the selected
            // class and character.
            Data.TwoPickInfo.classInfo = new CandidateClass();
            Data.TwoPickInfo.classInfo.selectedClassId = _watchPlayer.TwoPickData.SelectedClassId;
            Data.TwoPickInfo.classInfo.selectedCharacterId = _watchPlayer.TwoPickData.SelectedCharacterId;
        }


        /// <summary>
        /// デッキカードデータセット
        /// </summary>
        protected void SetCardData()
        {
            // Rebuilds the candidate list from scratch on every call, so candidates from earlier
            // rounds never build up.
            Data.RoomTwoPickInfo.candidateCardInfo = new Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo();
            Data.RoomTwoPickInfo.candidateCardInfo.candidateCards = new List<CandidateCard>();
            // 候補なし（デッキ完成済み）は飛ばす
            if (_watchPlayer.TwoPickData.CandidateCardIds != null)
            {
                // Scans the rounds from the last row backwards and uses the first row whose first
                // option is non-null, which is the latest round offered. For example, if rows 0 to
                // 4 are filled and later rows are null, row 4 is used. That row's two options
                // become two CandidateCards, each holding two card ids, and both columns must be
                // filled.
                for (int i = _watchPlayer.TwoPickData.CandidateCardIds.GetLength(0) - 1; i >= 0; --i)
                {
                    if (_watchPlayer.TwoPickData.CandidateCardIds[i, 0] != null)
                    {
                        CandidateCard tmpCandidateCard = new CandidateCard();
                        tmpCandidateCard.cardId1 = _watchPlayer.TwoPickData.CandidateCardIds[i, 0][0];
                        tmpCandidateCard.cardId2 = _watchPlayer.TwoPickData.CandidateCardIds[i, 0][1];
                        Data.RoomTwoPickInfo.candidateCardInfo.candidateCards.Add(tmpCandidateCard);

                        CandidateCard tmpCandidateCard2 = new CandidateCard();
                        tmpCandidateCard2.cardId1 = _watchPlayer.TwoPickData.CandidateCardIds[i, 1][0];
                        tmpCandidateCard2.cardId2 = _watchPlayer.TwoPickData.CandidateCardIds[i, 1][1];
                        Data.RoomTwoPickInfo.candidateCardInfo.candidateCards.Add(tmpCandidateCard2);

                        // カードピック済み
                        if (_watchPlayer.TwoPickData.Deck != null)
                        {
                            // In this branch the deck is copied only when a filled row is found.
                            Data.RoomTwoPickInfo.deckData = _watchPlayer.TwoPickData.Deck;
                        }
                        break;
                    }
                }
            }
            // ラスト2枚の場合（pick済み）
            else if (_watchPlayer.TwoPickData.Deck != null)
            {
                // Without candidates, the received deck is taken as is.
                Data.RoomTwoPickInfo.deckData = _watchPlayer.TwoPickData.Deck;
            }
            // 最後の２枚を観戦に送った場合はデッキ編成状態に
            if (_watchPlayer.TwoPickData.IsSendCardPick 
                && Data.RoomTwoPickInfo.deckData.cardIds.Length == 30)
            {
                // This check reads deckData.cardIds, so by this point deckData must be set, either
                // here or by an earlier call.
                _isDeckCompleted = true;
            }

            // Clearing the flag keeps CardSelect from calling SetCardData again until the next
            // pick is sent.
            _watchPlayer.TwoPickData.IsSendCardPick = false;
        }


        /// <summary>
        /// その他処理（カード選択中）
        /// </summary>
        protected void CardSelect()
        {
            // カードデータを観戦部屋から定期更新
            if (_watchPlayer.TwoPickData.IsSendCardPick)
            {
                // Refreshes candidates and deck only when a new pick has been sent.
                SetCardData();
            }

            // Acts only while IsFirstCardDisp is true.
            if (_roomTwoPickUI.IsFirstCardDisp())
            {
                // カード再セット
                if (_watchPlayer.TwoPickData.PickGetTurn != _pickPlayTurn 
                    || _isDeckCompleted)
                {
                    // NextCardSelect is passed the side for the previous turn, because
                    // _pickPlayTurn is updated only afterwards. For example, with turn 3 shown and
                    // PickGetTurn at 4, the side for turn 3 is passed, then _pickPlayTurn becomes
                    // 4.
                    _roomTwoPickUI.NextCardSelect(_watchPlayer.GetTwoPickSelectSide(_pickPlayTurn));
                    _pickPlayTurn = _watchPlayer.TwoPickData.PickGetTurn;

                    // デッキ完成していればデッキ作成モードへLoad。
                    if (_isDeckCompleted) 
                    {
                        _roomTwoPickUI.Set2PickWatchDeckButton(true);
                        // Goes straight to RoomDeckCreated, skipping the Init step, because the
                        // data here is already current.
                        Step = WatchStep.RoomDeckCreated;
                        _roomTwoPickUI.OnFinishDeckCreateForWatch();
                    }
                    else
                    {
                        // Reloads every card picked so far into the UI.
                        List<int> pickedCardids = new List<int>();
                        pickedCardids.AddRange(Data.RoomTwoPickInfo.deckData.cardIds);
                        _roomTwoPickUI.CardLoad(pickedCardids, true);
                    }

                }
            }
        }
        /// <summary>
        /// デッキリセット
        /// </summary>
        protected void ResetDeck()
        {
            // Step is not changed here. The caller decides where the state machine goes next.
            _isDeckCompleted = false;
            _pickPlayTurn = 0;
        }
    }

    /// <summary>
    /// 2PICK観戦用データ
    /// </summary>
    public struct TwoPickWatchData
    {
        /// <summary>
        /// As a struct, the whole set is replaced at once when WatchState assigns a new
        /// TwoPickWatchData on reset. That returns every flag to false, every id to 0 and every
        /// array to null. TwoPickWatch reads and clears the flags but never sets them to true.
        /// </summary>
        public bool IsSendCardPick { get; set; }
        public bool IsReset { get; set; }
        public bool IsRetryDeckCreate { get; set; }
        public bool IsBeginDeckStart { get; set; }
        public bool IsReceiveDeck { get; set; }
        public int[] CandidateClassIds { get; set; }
        public int SelectedClassId { get; set; }
        public int[] CandidateCharacterIds { get; set; }
        public int SelectedCharacterId { get; set; }
        /// <summary>
        /// Each row is a pick round. Columns 0 and 1 are the two options offered, and each option
        /// is a list whose first two entries are the card ids SetCardData reads.
        /// </summary>
        public List<int>[,] CandidateCardIds { get; set; }
        public Deck Deck { get; set; }
        /// <summary>
        /// Compared with _pickPlayTurn in CardSelect to detect that a new pick has happened.
        /// </summary>
        public int PickGetTurn { get; set; } 
    }
}
