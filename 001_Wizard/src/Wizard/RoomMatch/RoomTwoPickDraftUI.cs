/*
 * Coordinates the two draft displays in a two-pick room. Initialize wires server callbacks so that
 * an opponent's deck reset clears the view and a received draft deck gets displayed. Own card IDs
 * are saved to PlayerPrefs when the match starts and read back by SetupRecovery.
 * RestoreLastBattleDeck rebuilds both decks from stored data when the room returns before a
 * battle. Decks from the opponent controller are shown on _player, while the own selected deck
 * goes on _enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using LitJson;

namespace Wizard.RoomMatch
{
    public class RoomTwoPickDraftUI : MonoBehaviour
    {
        /// <summary>
        /// Set in Initialize. Every other method assumes both displays are present.
        /// </summary>
        private RoomTwoPickDraftPlayerDisplay _player;
        private RoomTwoPickDraftPlayerDisplay _enemy;

        private RoomTwoPickUI _parent;

        /// <summary>
        /// Set by SetDeckView and read by OnMatchingStart. It stays null until SetDeckView has run.
        /// </summary>
        private DeckData  _ownerSelectDeck;

        public void Initialize(RoomTwoPickUI parent, RoomTwoPickDraftPlayerDisplay player,RoomTwoPickDraftPlayerDisplay enemy)
        {
            _parent = parent;


            _player = player;
            _enemy = enemy;

            // Both displays get the room and this coordinator before any callbacks are wired.
            player.Initialize(parent, this);
            enemy.Initialize(parent, this);


            //-------------------
            //サーバー通信したデッキを受け取る（相手のデッキか観戦するときのデッキ）
            if (RoomBase.ConnectController.IsWatch)
            {
                // For a watcher, decks delivered to the own controller are shown on _enemy.
                Player ownCtrl = RoomBase.ConnectController.OwnCtrl.Target;

                ownCtrl.DraftDeck = (DeckData deck) =>
                {
                    _enemy.SetDeck(deck);
                };
            }

            Player opponentCtrl = RoomBase.ConnectController.OppoCtrl.Target;

            // On an opponent reset the view is cleared. An active player also relays the reset to
            // watchers.
            opponentCtrl.OnTwoPickDeckReset = () =>
            {
                OnOpponentDeckReset();
                PlayerControllerForOwn myPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

                if(myPlayer != null)
                {
                    myPlayer.SendOpponentResetForWatch();
                }
            };

            // The opponent controller's draft deck goes to _player, along with its stage-settings
            // button.
            opponentCtrl.DraftDeck = (DeckData deck) =>
            {
                _player.SetDeck(deck);
                _player.SetStageSettingButtonVisible(true); 
            };
        }

        public void RecoveryRoom()
        {
            // Only runs when the recovery task carries a chosen deck.
            if(_parent.RecoveryTask.TwoPickDraftEnemyChoiceDeck != null)
            {
                // A new deck is built from the recovered class and card IDs, with the default skin
                // for that class.
                DeckData enemyDeck = new DeckData(Format.Max, false);

                Deck recoveryDeck = _parent.RecoveryTask.TwoPickDraftEnemyChoiceDeck;

                enemyDeck.SetDeckClassID(recoveryDeck.classId);
                // The card IDs are copied into a new list.
                enemyDeck.SetCardIdList(new List<int>(recoveryDeck.cardIds));
                enemyDeck.SetSkinId(GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(recoveryDeck.classId).skin_id);
                _player.SetDeck(enemyDeck);
                _player.SetStageSettingButtonVisible(true);
            }
        }
        
        public void OnOpponentDeckReset()
        {
            // Zeros the count and closes the deck view and card detail, then puts _player back to
            // the counter.
            SetCardCount(0);
            _parent.DeckViewClose();
            _parent.CardDetail.Hide();
            _player.SetDeckViewDisable();
        }

        public void SetEnableDeckSelectButton(bool enable)
        {
            _player.SetEnableDeckSelectButton(enable);
        }

        /// <summary>
        /// カード所持数表示
        /// </summary>
        public void SetCardCountVisible(bool visible)
        {
            _player.SetCardCountVisible(visible);
        }

        public void SetCardCount(int count)
        {
            _player.SetCardCount(count);
        }

        /// <summary>
        /// 対戦相手いるか
        /// </summary>
        public void SetExistOpponent(bool exist)
        {
            // Deck selection and the counter follow the opponent's presence. The enter or leave
            // handling below adjusts _player further.
            SetEnableDeckSelectButton(exist);
            SetCardCountVisible(exist);


            if (exist)
            {
                OnEnterOpponent();
            }
            else
            {
                _player.OnLeaveOpponent();
            }
        }

        /// <summary>
        /// 対戦相手の入室
        /// </summary>
        private void OnEnterOpponent()
        {
            _player.OnEnterOpponent();
            _player.SetStageSettingButtonVisible(false);
        }

        /// <summary>
        /// 友達を招待時
        /// </summary>
        /// <param name="visitor"></param>
        public void OnInviteFriend(RoomVisitor visitor)
        {
            // The invite display replaces the opponent slot and hides its kick button.
            _enemy.SetInviteDisplay(visitor);
            _enemy.HideKickButton();
        }

        public void OnStartDeckReCreate()
        {
            _enemy.SetEnableDeckReCreateButton(false);
        }

        /// <summary>
        /// 友達を招待キャンセル
        /// </summary>
        public void OnInviteFriendCancel()
        {
            _enemy.OnInviteFriendCancel();
        }

        public void SetDeckCreateEnable()
        {
            // Re-opens deck selection and shows the counter again in the _enemy slot.
            _player.SetEnableDeckSelectButton(true);
            _player.SetStageSettingButtonVisible(false);

            _enemy.SetDeckViewDisable();
        }

        public void SetDeckView(DeckData deck)
        {
            // Keeps the deck for OnMatchingStart and disables both select buttons. The deck is
            // then shown on _enemy.
            _ownerSelectDeck = deck;
            _player.SetEnableDeckSelectButton(false);
            _enemy.SetEnableDeckSelectButton(false);
            _player.SetStageSettingButtonVisible(true);

            _enemy.SetDeck(deck);
        }

     
        public void SetTwoPickDeckReCreateButtonVisible(bool visible)
        {

            //デッキが作れたらデッキセレクトボタンを消して、入れ直しボタンを表示する
            if (visible)
            {
                // Making the rebuild button visible also hides deck selection. Hiding the rebuild
                // button does not bring deck selection back.
                _player.SetEnableDeckSelectButton(false);
            }

            _enemy.SetEnableDeckReCreateButton(visible);
        }

        public void SetTwoPickDeckReCreateButtonToGrey(bool grey)
        {
            _enemy.SetTwoPickDeckReCreateButtonToGrey(grey);
        }

        /// <summary>
        /// ドラフトスタート
        /// </summary>
        public void OnMatchingStart()
        {
            // Only an active player stores the deck; watchers skip this.
            PlayerControllerForOwn myPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

            if (myPlayer != null)
            {
                //リスタートをするため、一旦DeckDataを保持
                List<int> _deckIds= _ownerSelectDeck.GetCardIdList();

                //不要な情報の共有化を防止
                string jsonMapper = JsonMapper.ToJson(_deckIds);

                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK, jsonMapper);
            }
       
        }

        public void SetupRecovery()
        {
            //復帰にはここを設定
            //選択中のデッキを設定する
            string setupDeckIds = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK);
            List<int> selectCardIds = JsonMapper.ToObject<List<int>>(setupDeckIds);

            GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData.SetCardIdList(selectCardIds);
            //２Pickのデータに保存した選択したのデッキを与える
            Data.RoomTwoPickInfo.deckData.cardIds = selectCardIds.ToArray();
        }

        /// <summary>
        /// 2Pick前に保留していたカードデータの復元
        /// バトレコから戻ってきたときの処理
        /// デッキ作成直後から行うと相手を巻き込んで　new Deckが行われるため(バトレコ画面は本体のUIではないので関係ないのですが有効に利用したい)
        /// </summary>
        public void RestoreLastBattleDeck(DeckData mySelectDeck, bool isBattleEnd)
        {
            // Stays false without a connection, which makes the method return early.
            bool isBeforeBattle = false;
            if (RoomBase.ConnectController != null)
            {
                isBeforeBattle = RoomBase.ConnectController.isStartBeforeBattle;
            }
            
            // 対戦前でなければ早期リターン
            if (!isBeforeBattle)
            {
                return;
            }

            DeckData myDeck = mySelectDeck;

            // The deck received before the battle supplies the class and cards for _player.
            Deck resumeDeck = Data.RoomTwoPickBeforeBattleInfo.receiveDeck;
            int resumeClassID = resumeDeck.classId;

            // Slot 0 holds the own deck and slot 1 the restored opponent deck. Either slot stays
            // null if its deck is not available.
            DeckData[] sendDeck = new DeckData[2];
            PlayerControllerForOwn myPlayer = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;        // カードを待ってる常態での更新
            
            if(myDeck != null)
            {
                _enemy.SetDeck(myDeck);
                sendDeck[0] = myDeck;
            }

            // The restored deck is only built when its class ID appears in the class parameter
            // table.
            if (GameMgr.GetIns().GetDataMgr().GetClassPrmDictionary().ContainsKey(resumeClassID))
            {
                DeckData restoreDeck = new DeckData(Format.Max, false);

                restoreDeck.SetDeckClassID(resumeClassID);
                restoreDeck.SetCardIdList(new List<int>(Data.RoomTwoPickBeforeBattleInfo.receiveDeck.cardIds));
                restoreDeck.SetSkinId(GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(resumeClassID).skin_id);
                _player.SetDeck(restoreDeck);
                _player.SetStageSettingButtonVisible(true);

                sendDeck[1] = restoreDeck;
            }

            if (myPlayer != null)
            {
                // An active player sends both slots on to watchers.
                myPlayer.SendDraftChoiceDeckForWatch(sendDeck);
            }
        }
    }
}
