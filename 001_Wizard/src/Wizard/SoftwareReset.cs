using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The game's soft reset: setAction hands the framework the game's clean-up, exec resets.
	/// </summary>
	public static class SoftwareReset
	{
		/// <summary>
		/// ソフトウェアリセット用のデリゲート設定
		/// </summary>
		public static void setAction()
		{
			SoftwareResetBase.OnSoftwareReset = CleanUp;
		}

		/// <summary>
		/// callback runs first, then the reset.
		/// </summary>
		public static void exec(Action callback = null)
		{
			callback.Call();
			SoftwareResetBase.SoftwareReset();
		}

		/// <summary>
		/// Video hosting, room and offline battle state is reset, and the game's objects that
		/// outlive scene loads go, so that the boot makes them anew.
		/// </summary>
		private static void CleanUp()
		{
			VideoHostingUtil.OnSoftwareReset();
			RoomMatch.RoomBase.OnSoftwareReset();
			Convention.Offline.OnSoftwareReset();
			ToolboxGame.DestroyNetworkAgent();
			if (ToolboxGame.UIManager != null)
			{
				GameObject.Destroy(ToolboxGame.UIManager.gameObject);
				ToolboxGame.UIManager = null;
			}
			if (ToolboxGame.SetUp != null)
			{
				GameObject.Destroy(ToolboxGame.SetUp.gameObject);
				ToolboxGame.SetUp = null;
			}
		}
	}
}
