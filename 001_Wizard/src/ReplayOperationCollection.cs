/*
 * Replay version of the watch-mode operation collection: it leaves the select, turn-end and slide
 * operations empty and runs the base state check and cancel only for the player side.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;

public class ReplayOperationCollection : WatchOperationCollection
{
    public ReplayOperationCollection(NetworkReplayBattleMgr replayBattleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer) : base(replayBattleMgr, operateMgr, receivedData, networkBattleData, isPlayer)
    {
    }

    public override void SelectObjectOperation()
    {
        // Do nothing
    }

    protected override void CheckStateAndCancel(PlayHandCardReflection networkPlayCardAction, InPlayCardReflection networkInPlayAction, bool isPlayer)
    {
        // When isPlayer is false, nothing runs, so no state check or cancel happens for that
        // side's play actions.
        if (isPlayer)
        {
            base.CheckStateAndCancel(networkPlayCardAction, networkInPlayAction, isPlayer);
        }
    }

    public override void TurnEndReady()
    {
        // Do nothing
    }
    public override void SlideObject()
    {
        // Do nothing
    }
}
