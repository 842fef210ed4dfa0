/**
 *  @file FriendInfoTask.cs
 *	@brief フレンド情報
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド情報
	/// </summary>
	public class FriendInfoTask : Wizard.BaseTask
	{
		public class FriendInfoTaskParam : Wizard.BaseParam
		{
		};

		public FriendInfoTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendInfo;
		}

		/// パラメータ設定
		public void SetParameter()
		{
			FriendInfoTaskParam param = new FriendInfoTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if( ret != (int)RequestCommands.Ret.Success ) {
				return ret;
			}

			// 必要なデータを解析、登録
			Data.FriendInfo.Initialize();
			JsonData friends = ResponseData["data"]["friends"];
			// Each element becomes a UserFriend in response order; an empty friends array leaves
			// the list as Initialize left it.
			for (int i = 0; i < friends.Count; i++) {
				JsonData data = friends [i];
				UserFriend userFriend = new UserFriend (data);
				Data.FriendInfo.data.friendList.Add (userFriend);
			}
			// フレンド数
			Data.FriendInfo.data.friendCount = ResponseData["data"]["friend_count"].ToInt();
			// 最大フレンド数
			Data.FriendInfo.data.friendMaxCount = ResponseData["data"]["friend_max_count"].ToInt();

			// The server time is read from data_headers, not data, and as an int.
			Data.FriendInfo.servertime = ResponseData ["data_headers"] ["servertime"].ToInt ();

			return ret;
		}
	}
}
