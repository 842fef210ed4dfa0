/*
 * Fetches the lottery share text, tag, URL and image and exposes them as LotteryTweetData.
 * LotteryTweetData is null when the response data is null.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveTweetDataTask : BaseTask
    {
        public LotteryReceiveTweetDataTask()
        {
            type = ApiType.Type.LotteryReceiveTweetData;
        }

        public TweetData LotteryTweetData { get; private set; }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            
            // A null data object means there is nothing to share. Assigning null here also clears
            // a value left by an earlier Parse on the same instance.
            if (ResponseData["data"] == null)
            {
                LotteryTweetData = null;
                return result;
            }
            
            LotteryTweetData = new TweetData(ResponseData["data"]);
            return result;
        }

        public class TweetData
        {
            public TweetData(JsonData data)
            {
                Text = data["tweet_text"].ToString();
                Tag = data["tweet_tag"].ToString();
                Url = data["tweet_url"].ToString();
                Image = data["tweet_image"].ToString();
            }

            public string Text { get; private set; }
            public string Tag { get; private set; }
            public string Url { get; private set; }
            public string Image { get; private set; }
        }
    }
}
