/*
 * Sends the free-battle finish request and fills a new FreeMatchFinishDetail through the shared
 * finish processing.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
	public class FreeBattleFinishTask : FinishTaskBase
	{
		public FreeBattleFinishTask():base()
		{
			// Rotation picks the rotation API; any other format picks unlimited.
			type = (Data.CurrentFormat == Format.Rotation) ? ApiType.Type.FreeMatchFinishRotation : ApiType.Type.FreeMatchFinishUnlimited;
		}

		/// <summary>
		/// Parse.
		/// </summary>
		override protected int Parse()
		{
			int result = base.Parse();

			// An effective error code or a missing body leaves the previous detail in place.
			if (IsEffectiveErrorCode(result))
			{
				return result;
			}

			if (!IsResponseDataExist(ResponseData)) return result;

			Data.FreeMatchFinish.data = new FreeMatchFinishDetail();
			new BattleFinishResponsProcessing().Processing(ResponseData, Data.FreeMatchFinish.data);

			return result;
		}
	}
}
