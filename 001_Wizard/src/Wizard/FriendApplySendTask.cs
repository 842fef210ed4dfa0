/**
 *  @file FriendApplySendTask.cs
 *	@brief フレンド申請
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請
	/// </summary>
	public class FriendApplySendTask : Wizard.BaseTask
	{
		/// <summary>
		/// friend_id is the one target id sent with the request, passed on as given.
		/// </summary>
		public class FriendApplySendTaskParam : Wizard.BaseParam
		{
			public int friend_id;	// 対象フレンドのvider_id
		};

		public FriendApplySendTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplySend;
		}

		/// パラメータ設定
		public void SetParameter(int friend_id)
		{
			FriendApplySendTaskParam param1 = new FriendApplySendTaskParam();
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
