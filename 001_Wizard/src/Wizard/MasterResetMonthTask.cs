using System;
using System.Collections;
using Cute;
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Once the master point period that MyPage reported has ended, fetches the master points of
	/// the new period; the next MyPage then reports the period after it.
	/// </summary>
	public class MasterResetMonthTask : BaseTask
	{
		//対象のフォーマット(user_rankの添字)
		private const int FORMAT_COUNT = 2;

		public MasterResetMonthTask()
		{
			type = ApiType.Type.MasterResetMonth;
		}

		/// <summary>
		/// マスター更新月が変わっていればマスターポイントを取得し直す
		/// </summary>
		public static IEnumerator MasterReset()
		{
			DateTime resetTime = Data.Load.data.MasterResetNextTime;
			if (resetTime == DateTime.MinValue)
			{
				yield break;
			}
			// The server's time now: the time of the last connection plus the time played since.
			DateTime serverNow = Data.User.ConnectTimeForMasterReset.AddSeconds(Time.realtimeSinceStartup - Data.User.ConnectSinceStartUp);
			if (serverNow < resetTime)
			{
				yield break;
			}
			var task = new MasterResetMonthTask();
			task.Params = new BaseParam();
			yield return Toolbox.NetworkManager.Connect(task);
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ResultNo.Normal)
			{
				return result;
			}

			JsonData masterPoint = ResponseData["data"]["master_point"];
			for (int i = 0; i < FORMAT_COUNT; i++)
			{
				string format = Data.FormatConvertApi((Format)i).ToString();
				if (masterPoint.Keys.Contains(format))
				{
					Data.Load.data.user_rank[i].master_point = masterPoint[format].ToInt();
				}
			}
			Data.Load.data.MasterResetNextTime = DateTime.MinValue;
			return result;
		}
	}
}
