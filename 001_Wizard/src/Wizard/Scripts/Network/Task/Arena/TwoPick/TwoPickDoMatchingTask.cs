/*
 * Starts two-pick arena matching with one API type for every format and, on success, prepares the
 * shared matching data.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	public class TwoPickDoMatchingTask : DoMatchingBase
	{
        public TwoPickDoMatchingTask()
        {
            type = ApiType.Type.ArenaTwoPickDoMatching;
        }

		protected override int Parse()
        {
			int result = base.Parse();
            // Any result other than 1 returns before the matching data is touched.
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
