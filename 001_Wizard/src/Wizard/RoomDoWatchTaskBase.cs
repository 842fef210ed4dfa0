/*
 * Sets GameMgr's admin flags from a watch response. A true is_admin grants both IsAdmin and
 * HasAuthAdmin. Otherwise HasAuthAdmin is cleared, and IsAdmin is set only when both open-hand
 * flags are present and both equal 1.
 */
using System;
using System.Linq;
using Wizard;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ルームバトル観戦タスク
	/// </summary>
	public class RoomDoWatchTaskBase : BaseTask
	{
        /// <summary>
		/// データの解析.
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();
			if (error_code != 1)
				return error_code;

			JsonData data = this.ResponseData["data"];
            var isAdmin = false;
            if (data.Keys.Contains("is_admin")) {
				isAdmin = data["is_admin"].ToBoolean();
			}
            if (isAdmin) {
				GameMgr.GetIns().IsAdmin = true;
				GameMgr.GetIns().HasAuthAdmin = true;
			} else {
				GameMgr.GetIns().HasAuthAdmin = false;
				// 模擬観戦は管理者権限か親子間で見ている時のみ発動する
				if(data.Keys.Contains("is_open_hand_owner") && data.Keys.Contains("is_open_hand_guest")) {
					var is_setting_owner = data["is_open_hand_owner"].ToInt();
					var is_setting_guest = data["is_open_hand_guest"].ToInt();
					GameMgr.GetIns().IsAdmin = (is_setting_owner == 1 && is_setting_guest == 1)? true : false;
				} else {
					GameMgr.GetIns().IsAdmin = false;
				}
			}
			return error_code;
		}
	}
}
