/*
 * Matching call for two-pick room battles. It keeps RoomBattleDoMatchingTask's Parse and popup
 * suppression, and replaces the open room type set by the base constructor with the draft or
 * non-draft two-pick type.
 */
using System;
using Wizard;
using LitJson;

namespace Wizard
{
    public class RoomBattle2PickDoMatchingTask : RoomBattleDoMatchingTask
    {
        public class RoomBattle2PickDoMatchingTaskParam:BaseParam{
        public int deck_no;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public RoomBattle2PickDoMatchingTask(bool isTwoPickDraft) :base(false)
        {
            if (isTwoPickDraft) {
                this.type = ApiType.Type.OpenRoomBattle2PickDraftBattleDoMatching;
            } else {
                this.type = ApiType.Type.OpenRoomBattle2PickBattleDoMatching;
            }
            SkipCuteTimeOutPopup ();
            SkipCuteHttpStatusErrorPopup ();
            SkipAllCuteResultCodeCheckErrorPopup ();
        }
    }
}
