/**
 *  @file FriendApplyCancelAllTask.cs
 *	@brief フレンド申請全取り消し
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請全取り消し
	/// </summary>
	public class FriendApplyCancelAllTask : Wizard.BaseTask
	{
		/// <summary>
		/// Has no fields, so the request names no application of its own.
		/// </summary>
		public class FriendApplyCancelAllTaskParam : Wizard.BaseParam
		{
		};

		public FriendApplyCancelAllTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplyCancelAll;
		}

		/// パラメータ設定
		public void SetParameter()
		{
			FriendApplyCancelAllTaskParam param1 = new FriendApplyCancelAllTaskParam();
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
