/*
 * Wraps a room-match result whose detail adds nothing to the shared base.
 */
using LitJson;
using Wizard.Scripts;

public class RoomMatchFinish : HeaderData
{
    public RoomMatchFinishDetail data;
}

public class RoomMatchFinishDetail : MatchFinishBase
{
}
