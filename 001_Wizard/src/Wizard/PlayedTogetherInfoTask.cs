/*
 * Requests the played-together list and, on a successful response, rebuilds the shared
 * Data.PlayedTogetherInfo store from it. SetParameter installs an empty parameter object in
 * Params, then Parse appends one PlayedTogetherHistory per element of data.histories to the
 * store's history list.
 */
using System;
using Wizard;
using LitJson;
using System.Xml.Serialization;
namespace Wizard
{
    /// <summary>
    /// 一緒にプレイしたユーザー情報取得API
    /// </summary>
    public class PlayedTogetherInfoTask : BaseTask
    {
        public PlayedTogetherInfoTask() : base()
        {
			type	= ApiType.Type.PlayedTogetherInfo;
		}

        public void SetParameter()
        {
            var param = new PlayedTogetherInfoTaskParam();

            Params	= param;
        }

        protected override int Parse()
        {
            var response = base.Parse();
            
            // Any non-DATA_OK code returns before Initialize runs, so a failed call leaves the
            // previously stored history untouched.
            if (response != (int)eResponse.DATA_OK)
            {
                return response;
            }

            // データの初期化
            Data.PlayedTogetherInfo.Initialize();

            var historiesData = ResponseData["data"]["histories"];
            for (var i = 0; i < historiesData.Count; i++)
            {
                var historyData = historiesData[i];
                var history = new PlayedTogetherHistory(historyData);
                Data.PlayedTogetherInfo.data.historyList.Add(history);
            }
            return response;
        }

        public class PlayedTogetherInfoTaskParam : BaseParam
        {
            public PlayedTogetherInfoTaskParam()
            { }
        }
    }

}
