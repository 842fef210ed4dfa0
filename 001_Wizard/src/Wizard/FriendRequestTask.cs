/**
 *  @file FriendRequestTask.cs
 *	@brief フレンド申請
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請
	/// </summary>
	public class FriendRequestTask : Wizard.BaseTask
	{
		public class FriendRequestTaskParam : Wizard.BaseParam
		{
			public int friend_id;	// 対象フレンドのvider_id
		};

		/// <summary>
		/// Uses ApiType.Type.FriendApplySend, the same type as FriendApplySendTask, and sends the
		/// same friend_id field, so both tasks build the same kind of request.
		/// </summary>
		public FriendRequestTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplySend;
		}

		/// パラメータ設定
		public void SetParameter(int friend_id)
		{
			FriendRequestTaskParam param1 = new FriendRequestTaskParam();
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
