/*
 * Connects the room's alive check to the room UI. StartAlive starts the check on Matching_Room and
 * hooks its callbacks: they show or hide disconnect markers, kick or close the room on opponent
 * timeout depending on owner or visitor mode, and leave the room when this side disconnects.
 * _isAliveCheck keeps StartAlive and StopAlive from acting twice. After StopAlive, an alive reply
 * can restart checking.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.RoomMatch
{
    public class RoomConnectChecker
    {
        private RoomBase _roomUI;
        private Matching_Room _matching_Room;
        private RoomConnectController _roomConnectController;

        /// <summary>
        /// True from StartAlive until StopAlive.
        /// </summary>
        private bool _isAliveCheck;

        public RoomConnectChecker(RoomBase roomUI, RoomConnectController room, Matching_Room matching)
        {
            _roomUI = roomUI;
            _matching_Room = matching;
            _roomConnectController = room;
        }

        public bool IsDispOpponentDisconnect
        {
            // A missing Matching_Room reads as false.
            get { return _matching_Room == null ? false : _matching_Room.IsDispOpponentDisconnect; }
        }

        /// <summary>
        /// 途中で降りていたかどうかのフラグを取得
        /// </summary>
        public bool IsSelfOpponentDisconnect
        {
            get { return _matching_Room == null ? false : _matching_Room.IsSelfOpponentDisconnect; }
        }

        public void StartAlive()
        {
            // All callbacks are assigned with =, so they replace earlier ones rather than
            // stacking.
            if (!_isAliveCheck)
            {
                _matching_Room.RoomStartAliveCheck();

                _matching_Room.OnOpponentDispDisconnect = () => {
                    _roomUI.SetOpponentAliveCheckDisp(true);
                };

                _matching_Room.OnOpponentDispDisconnectErase = () => {
                    _roomUI.SetOpponentAliveCheckDisp(false);
                };

                _matching_Room.OnSelfDispDisconnect = () => {
                    _roomUI.SetPlayerAliveCheckDisp(true);
                };

                _matching_Room.OnSelfDispDisconnectErase = () => {
                    _roomUI.SetPlayerAliveCheckDisp(false);
                };

                _matching_Room.OnOpponentTimeOut = () => {
                    switch (_roomConnectController.Mode)
                    {
                    // The owner kicks the opponent and stops its own checking. A visitor only
                    // force-closes and keeps checking. Other modes ignore the timeout.
                    case RoomConnectController.eMODE.OWNER:
                        _roomConnectController.OwnCtrl.ForceKickRoom();
                        StopAlive();
                        break;
                    case RoomConnectController.eMODE.VISITOR:
                        _roomConnectController.OwnCtrl.ForceCloseRoom();
                        break;
                    default:
                        break;
                    }
                };

                _matching_Room.OnSelfDisconnect = () => {
                    // The coroutine runs on the room UI, which can host it.
                    _roomUI.StartCoroutine(SelefDisconnectCoroutine());
                };

                _matching_Room.OnReceiveAliveRoom = () => {
                    PlayerControllerForOwn c = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    if (c != null)
                    {
                        c.OnReceiveAlive();

                        /* 一時的に画面が解除されていたら再度開始する */
                        if ( !_isAliveCheck && c.IsDoneForceClose)
                        {
                            StartAlive();
                            c.IsDoneForceClose = false;
                        }
                    }
                };

                _isAliveCheck = true;
            }
        }

        private IEnumerator SelefDisconnectCoroutine()
        {
            // Exiting waits until PermissionDialogCreate becomes true.
            yield return new WaitWhile(() => !RoomConnectController.RoomDialog.PermissionDialogCreate);

            // A visitor leaves as a guest; any other mode gets the owner exit dialog.
            if (_roomConnectController.Mode == RoomConnectController.eMODE.VISITOR)
            {
                _roomUI.GuestSelfDisconnectExitRoom();
            }
            else
            {
                _roomUI.OwnerExitDialog();
            }
        }

        public void StopAlive()
        {
            // A second call without StartAlive in between does nothing.
            if (_isAliveCheck)
            {
                _isAliveCheck = false;
                _matching_Room.RoomStopAliveCheck();
            }
        }
    }
}
