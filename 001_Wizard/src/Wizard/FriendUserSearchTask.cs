/**
 *  @file FriendUserSearchTask.cs
 *	@brief フレンド検索
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド検索
	/// </summary>
	public class FriendUserSearchTask : Wizard.BaseTask
	{
		public class FriendUserSearchTaskParam : Wizard.BaseParam
		{
			public int search_viewer_id;	// 検索対象のviderID
		};

		public FriendUserSearchTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendUserSearch;
		}

		/// パラメータ設定
		public void SetParameter(int search_viewer_id)
		{
			FriendUserSearchTaskParam param1 = new FriendUserSearchTaskParam();
			param1.search_viewer_id	= search_viewer_id;
			Params = param1;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if( ret != (int)RequestCommands.Ret.Success ) {
				return ret;
			}
			// Reset runs first, and the user is assigned only when user_info is non-empty, so an
			// empty result leaves data.user as Initizalize sets it.
			Data.SearchUserInfo.Initizalize();
			JsonData data = ResponseData["data"]["user_info"];
			if( data.Count > 0 ) {
				// ユーザーが取得できた場合は格納
				Data.SearchUserInfo.data.user = new UserFriend(data);
			}
			return ret;
		}
	}
}
