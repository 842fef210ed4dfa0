/*
 * Finish call for two-pick room battles. It keeps RoomBattleFinishTask's parsing and only replaces
 * the base's open room type with the draft or non-draft two-pick type.
 */
using LitJson;

namespace Wizard
{
    public class RoomBattle2PickFinishTask : RoomBattleFinishTask
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public RoomBattle2PickFinishTask(bool isTwoPickDraft) :base(false)
        {
            if (isTwoPickDraft) {
                this.type = ApiType.Type.OpenRoom2PickDraftMatchFinish;
            } else {
                this.type = ApiType.Type.OpenRoom2PickMatchFinish;
            }
        }
    }
}
