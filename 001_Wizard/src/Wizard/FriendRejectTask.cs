/**
 *  @file FriendRejectTask.cs
 *	@brief フレンド外す
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド外す
	/// </summary>
	public class FriendRejectTask : Wizard.BaseTask
	{
		/// <summary>
		/// friend_id is the one target id sent with the request, passed on as given.
		/// </summary>
		public class FriendRejectTaskParam : Wizard.BaseParam
		{
			public int friend_id;	// 対象フレンドのvider_id
		};

		public FriendRejectTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendReject;
		}

		/// パラメータ設定
		public void SetParameter(int friend_id)
		{
			FriendRejectTaskParam param1 = new FriendRejectTaskParam();
			param1.friend_id	= friend_id;
			Params	= param1;
		}

		/// <summary>
		/// Returns the base result code unchanged on every path and stores nothing from the
		/// response.
		/// </summary>
		protected override int Parse()
		{
			int ret = base.Parse();
			if( ret != (int)RequestCommands.Ret.Success ) {
				return ret;
			}
			return ret;
		}
	};
}
