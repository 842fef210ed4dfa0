/*
 * Refreshes my page counters and sends an empty parameter object. On success, it stores the friend
 * battle invite count and passes the whole response, not just its data object, to the shop
 * notification.
 */
using LitJson;

namespace Wizard
{
    public class MyPageRefreshTask : BaseTask
    {
        public MyPageRefreshTask()
        {
            type = ApiType.Type.MypageRefresh;
        }

        public void SetParameter()
        {
            var param = new MyPageRefreshTaskParam();
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;
            
            // バトルお友達招待を受信数を更新する
            Data.Load.data.ReceiveInviteCount = ResponseData["data"]["friend_battle_invite_count"].ToInt();
            
            // ショップに通知を出す
            Data.MyPage.data.ShopNotification.SetShopNotification(ResponseData);
            
            return result;
        }
        
        public class MyPageRefreshTaskParam : BaseParam
        {
        }
    }
}
