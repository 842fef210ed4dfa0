/*
 * Reads the list of sleeves the user owns and, on a Normal result, marks each sleeve_id as
 * acquired in the sleeve manager. It sets no Params of its own.
 */
using System;
using Type = ApiType.Type;

namespace Wizard
{
    /// <summary> ユーザーが所持中のスリーブ情報を一括で取得する </summary>
    public class SleeveListTask : BaseTask
    {
        public SleeveListTask()
        {
            type = Type.SleeveList;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != ResultNo.Normal) {
                return ret;
            }

            var dataList = ResponseData["data"];
            for (var i = 0; i < dataList.Count; i++) {
                var sleeveId = dataList[i]["sleeve_id"].ToLong();
                // Sleeves are only marked here; a sleeve absent from this response is not
                // unmarked.
                Data.Master.SleeveMgr.Acquired(sleeveId);
            }

            return ret;
        }
    }
}
