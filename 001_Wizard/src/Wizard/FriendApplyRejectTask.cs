/**
 *  @file FriendApplyRejectTask.cs
 *	@brief フレンド申請拒絶
 */

using UnityEngine;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// フレンド申請拒絶
	/// </summary>
	public class FriendApplyRejectTask : Wizard.BaseTask
	{
		/// <summary>
		/// apply_id names the single application this request targets and is sent as given.
		/// </summary>
		public class FriendApplyRejectTaskParam : Wizard.BaseParam
		{
			public int apply_id;	// 申請ID
		};

		public FriendApplyRejectTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.FriendApplyReject;
		}

		/// パラメータ設定
		public void SetParameter(int apply_id)
		{
			FriendApplyRejectTaskParam param1 = new FriendApplyRejectTaskParam();
			param1.apply_id	= apply_id;
			Params = param1;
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
