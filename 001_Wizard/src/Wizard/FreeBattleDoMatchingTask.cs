/*
 * Starts free-battle matching and, on success, prepares the shared matching data.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

namespace Wizard
{
    public class FreeBattleDoMatchingTask : DoMatchingBase
	{
        public FreeBattleDoMatchingTask()
        {
			// Chosen at construction from the current format: Rotation uses the rotation API, and
			// every other format uses the unlimited one.
			type = (Data.CurrentFormat == Format.Rotation) ? ApiType.Type.FreeBattleDoMatchingRotation : ApiType.Type.FreeBattleDoMatchingUnlimited;
        }

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1)
			{
				return result;
			}

            // 対戦準備（データセット・データ送信準備）
            SettingDoMatchingData();

            return result;
        }
    }
}
