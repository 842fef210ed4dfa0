/*
 * Runs the room screen for a single-deck match. It builds the player and enemy display panels from
 * prefabs chosen by watch and convention mode. It wires the deck button and the empty-deck button
 * to one deck dialog, and keeps the deck button in step with ready state and button mode. A chosen
 * deck is passed to deckSelectEnd, and the dialog's opening and closing are reported to the own
 * player controller. The screen also reacts when the opponent's room recovery arrives with the
 * opponent not ready.
 */
using System;
using System.Collections.Generic;
using Wizard;
using static Wizard.Data;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using ClassCharacterMasterData = Wizard.ClassCharacterMasterData;

namespace Wizard.RoomMatch
{
    public class RoomBo1UI : RoomSingleDeckUIBase
    {
        /// <summary>
        /// Deck button: hidden for watchers and after a convention battle finishes, and disabled
        /// while this player is ready.
        /// </summary>
        [SerializeField]
        protected GameObject _deckButton;

        /// <summary>
        /// Players get the player and enemy prefabs, or the convention enemy prefab in convention
        /// rooms; watchers get the two watch prefabs.
        /// </summary>
        [SerializeField]
        private GameObject _playerDisplayPrefab;
        [SerializeField]
        private GameObject _enemyDisplayPrefab;
        [SerializeField]
        private GameObject _conventionEnemyDisplayPrefab;

        [SerializeField]
        private GameObject _watchPlayerDisplayPrefab;
        [SerializeField]
        private GameObject _watchEnemyDisplayPrefab;

        public override void Initialize()
        {
            base.Initialize();

            // Both the deck button and the empty-deck button open the same deck dialog.
            AddOnClick(_deckButton.gameObject, OnBtnSelectDeck);

            AddOnClick(_deckSelectButtonInNotSelect, OnBtnSelectDeck);
            // NGUI raises onPress on both press and release; the bool is ignored, so the coroutine
            // is started with the object each time.
            UIEventListener.Get(_deckSelectButtonInNotSelect).onPress += (g, b) =>
            {
                StartCoroutine(ButtonViewDeckPress(g));
            };

            // Watchers cannot pick decks, so the deck button is hidden after its click has been
            // wired.
            if (RoomBase.ConnectController.IsWatch && _deckButton != null)
            {
                _deckButton.SetActive(false);
            }
        }

        protected override void CreateDisplayPrefabInstance()
        {
            // Watch mode takes precedence: the convention enemy prefab is only considered for
            // players.
            if ( RoomBase.ConnectController.IsWatch )
            {
                _roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_watchPlayerDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
                _roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_watchEnemyDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
            }
            else
            {
                _roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_playerDisplayPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
                if ( RoomBase.ConnectController.IsConvention )
                {
                    _roomSingleDeckDisplayEnemy = CreateDisplayPrefab( _conventionEnemyDisplayPrefab ).GetComponent<RoomSingleDeckPlayerDisplay>();
                }
                else
                {
                    _roomSingleDeckDisplayEnemy = CreateDisplayPrefab( _enemyDisplayPrefab ).GetComponent<RoomSingleDeckPlayerDisplay>();
                }
            }

            // The base-class fields point at the same instances, so base code works on these
            // displays.
            _roomDisplayBasePlayer = _roomSingleDeckDisplayPlayer;
            _roomDisplayBaseEnemy = _roomSingleDeckDisplayEnemy;

            // Each display is initialized only after both displays and the base fields are set.
            _roomSingleDeckDisplayPlayer.Initialize(this);
            _roomSingleDeckDisplayEnemy.Initialize(this);
        }

        private void OnBtnSelectDeck(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Convention rooms turn off isAllowFreeSelectFromSJPlus. With no controller it stays
            // true.
            bool isAllowFreeSelectFromSJPlus = true;
            bool isConvention = false;
            if (RoomBase.ConnectController != null)
            {
                isConvention = RoomBase.ConnectController.IsConvention;
                if (RoomBase.ConnectController.IsConvention)
                {
                    isAllowFreeSelectFromSJPlus = false;
                }
            }
            // The deck list menu forwards any convention deck list it receives to
            // OnReceiveConventionDeckList.
            Action<DeckListMenuUI> callbackDeckListMenu = ( deckListMenu ) =>
            {
                deckListMenu.OnGetConventionDeckList = (conventionDeckList) =>
                {
                    OnReceiveConventionDeckList( conventionDeckList );
                };
            };

            // When a HoF deck list exists, the dialog shows only that list as one group, in the
            // HoFOnlyMenu format. Its card detail hides the voice, flavor text and evolution
            // buttons, and a pick goes through the confirm action.
            if ( HoFDeckList != null )
            {
                Action<UICardList> cardListCustomize = ( uiCardList ) =>
                {
                    uiCardList.CardDetail.IsShowVoiceButton = false;
                    uiCardList.CardDetail.IsShowFlavorTextButton = false;
                    uiCardList.CardDetail.IsShowEvolutionButton = false;
                };
                Action<DeckData> onSelectDeck = ( deck ) =>
                {
                    deckSelectEnd.OnSelectDeckWithConfirmAction( deck, null, null, null, cardListCustomize );
                };

                _deckDialog = UIManager.GetInstance().CreateDeckDialogDeckList( new List<List<DeckData>>(){ HoFDeckList }, false, string.Empty,
                                                                                onSelectDeck, false, true, true, null, null,
                                                                                true, Format.HoFOnlyMenu, false, true, null, false, null, null );
                _deckDialog.SetTitleLabel( Data.SystemText.Get("RoomBattle_0123") );
            }
            else
            {
                // Without a HoF list, the general single-format dialog is used with Format.Max and
                // the room's convention info, and a pick goes straight to
                // deckSelectEnd.OnSelectDeck.
                _deckDialog = UIManager.GetInstance().CreateDeckDialogSingleFormat(null, false, null, deckSelectEnd.OnSelectDeck, true, null,
                                     isAllowFreeSelectFromSJPlus, RoomBase.ConnectController.ConventionInfo, Format.Max, callbackDeckListMenu);
            }

            // Open and close are paired: SelectDeckOpen is reported now, and SelectDeckClose runs
            // when the dialog starts to close.
            _deckDialog.OnCloseStart = () => RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
            RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
        }

        public override void SetDeckButton(eButtonMode inButtonMode)
        {
            base.SetDeckButton(inButtonMode);
            // Only ConventionFinishBattle adds behaviour beyond the base call, by hiding the deck
            // button; other modes are left to the base.
            switch (inButtonMode)
            {
            case eButtonMode.ConventionFinishBattle:
                _deckButton.SetActive(false);
                break;
            default:
                break;
            }
        }

        protected override void OnChangeReady(bool ready)
        {
            base.OnChangeReady(ready);
            // The deck can be changed only while not ready: ready true disables the button, false
            // enables it.
            SetButtonEnable(_deckButton, !ready);
        }

        protected override void _UpdateDeckViewButton(bool inSelected)
        {
            base._UpdateDeckViewButton(inSelected);
            // The empty-deck button is shown whenever no deck is selected.
            if ( !inSelected )
            {
                _deckSelectButtonInNotSelect.SetActive(true);
            }
        }

        protected override void AttachPlayerEvent()
        {
            base.AttachPlayerEvent();
            Player enemyPlayer = RoomBase.ConnectController.OppoCtrl.Target;
            // Assignment replaces any earlier OnRoomRecovery handler. An opponent who recovers not
            // ready is handled like a ready cancel and the first-turn change is refreshed;
            // recovery while ready does nothing.
            enemyPlayer.OnRoomRecovery = (isReady) =>
            {
                if (!isReady)
                {
                    OnPlayerEventOpponentReadyCancel();
                    RefreshEnableFirstTurnChange();
                }
            };
        }
    }
}
