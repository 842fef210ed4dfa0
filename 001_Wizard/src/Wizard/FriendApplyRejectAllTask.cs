/**
 *  @file FriendApplyRejectAllTask.cs
 *	@brief フレンド申請全拒絶
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請全拒絶
	/// </summary>
	public class FriendApplyRejectAllTask : Wizard.BaseTask
	{
		/// <summary>
		/// Has no fields, so the request names no application of its own.
		/// </summary>
		public class FriendApplyRejectAllTaskParam : Wizard.BaseParam
		{
		};

		public FriendApplyRejectAllTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplyRejectAll;
		}

		/// パラメータ設定
		public void SetParameter()
		{
			FriendApplyRejectAllTaskParam param1 = new FriendApplyRejectAllTaskParam();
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
