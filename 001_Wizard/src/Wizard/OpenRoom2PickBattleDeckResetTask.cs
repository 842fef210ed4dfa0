/*
 * Resets the two-pick deck in an open room, using the draft or plain API according to the
 * constructor flag. SetParameter sends an empty parameter object, and Parse passes the base result
 * through.
 */
using LitJson;

namespace Wizard
{
    public class OpenRoom2PickBattleDeckResetTask : BaseTask
    {
        public OpenRoom2PickBattleDeckResetTask(bool isTwoPickDraft)
        {
            if (isTwoPickDraft)
            {
                this.type = ApiType.Type.OpenRoom2PickDraftBattleDeckReset;
            }
            else
            {
                this.type = ApiType.Type.OpenRoom2PickBattleDeckReset;
            }
        }

        public void SetParameter()
        {
            var param = new OpenRoom2PickBattleDeckResetParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ApiResponse.SUCCESS)
            {
                return result;
            }

            return result;
        }

        public class OpenRoom2PickBattleDeckResetParam : BaseParam
        {
        }
    }
}
