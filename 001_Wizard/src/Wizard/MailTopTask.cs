/*
 * Pages through the item box mail and accumulates it into Data.MailTop.data. SetParameter and
 * SetToFirstPage request page 1 and mark the stored lists for reset. SetParameterToNextPage asks
 * for the page after LastPageRead, or falls back to page 1 when none has been read. On success,
 * Parse records the requested page as read and clears the lists once if a reset is pending. It
 * then appends every present_list and present_history_list entry.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
    public class MailTopTask : BaseTask
    {
        /// <summary>
        /// The page sent with the most recently built request. It is copied to LastPageRead only
        /// when that request succeeds.
        /// </summary>
        private int? _pageRequested;
        private bool _resetData;
        private bool _isTutorial;

        public MailTopTask()
        {
            type = ApiType.Type.MailTop;
            LastPageRead = null;
        }

        public int? LastPageRead { get; private set; }

        public long ServerTime { get; private set; }
        public long RequestTime { get; private set; }

        // 現在まで持っているメールデータ数が0だった場合、またはリロード時に叩く
        public void SetToFirstPage()
        {
            // Requests page 1 again and clears the stored mail on the next successful parse.
            SetParameter(_isTutorial);
            // With LastPageRead cleared, a SetParameterToNextPage call made before this request
            // succeeds also asks for page 1.
            LastPageRead = null;
        }

        // アイテムボックスを初めて開いた時に叩く
        public void SetParameter(bool isTutorial)
        {
            _isTutorial = isTutorial;
            // The tutorial flag picks the API type. It is kept so that SetToFirstPage and the
            // next-page fallback reuse the same type.
            type = isTutorial ? ApiType.Type.MailTopTutorial : ApiType.Type.MailTop;
            _pageRequested = 1;
            _resetData = true;
            var param = new MailTopTaskParam();
            param.page = (int) _pageRequested;
            Params = param;
        }

        // さらに表示を押して次のページを取得する時に叩く
        public void SetParameterToNextPage()
        {
            if (LastPageRead != null)
            {
                // Example: once page 2 succeeds, LastPageRead is 2 and the next request asks for
                // page 3. If that request fails, LastPageRead stays 2, so a retry asks for page 3
                // again.
                _pageRequested = LastPageRead.Value + 1;
                {
                    var param = new MailTopTaskParam();
                    param.page = (int) _pageRequested;
                    Params = param;
                }
            }
            else
            {
                SetParameter(_isTutorial);
            }
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            // リクエストが成功したらリクエスト時のページを読み込み済みに設定する
            LastPageRead = _pageRequested;

            if (_resetData)
            {
                Data.MailTop.data = new MailDataDetail();
                Data.MailTop.data.mail_data_list = new List<MailData>();
                Data.MailTop.data.mail_history_list = new List<MailData>();

                _resetData = false;
            }

            ServerTime = ResponseData["data_headers"]["servertime"].ToLong();
            // Seconds since app start, truncated to whole seconds. It is taken when the response
            // is parsed, alongside the ServerTime from the same response.
            RequestTime = (long) Time.realtimeSinceStartup;
            
            var mailList = ResponseData["data"]["present_list"];
            for (int i = 0; i < mailList.Count; i++)
            {
                var item = mailList[i];
                var mailData = new MailData(item);
                Data.MailTop.data.mail_data_list.Add(mailData);
            }
            
            var mailHistoryList = ResponseData["data"]["present_history_list"];
            for (int i = 0; i < mailHistoryList.Count; i++)
            {
                var item = mailHistoryList[i];
                var mailData = new MailData(item);
                Data.MailTop.data.mail_history_list.Add(mailData);
            }

            return result;
        }

        public class MailTopTaskParam : BaseParam
        {
            public int page;
        }
    }
}
