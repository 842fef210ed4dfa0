using System;

namespace Cute
{
	/// <summary>
	/// Soft reset: the game's own clean-up (set through OnSoftwareReset) runs, then the
	/// SoftwareReset scene clears the framework and boots again. isSoftwareReset stays set until
	/// that scene has done so.
	/// </summary>
	public static class SoftwareResetBase
	{
		public static bool isSoftwareReset = false;

		//ゲーム側の後始末
		public static Action OnSoftwareReset;

		public static bool IsSoftwareReset()
		{
			return isSoftwareReset;
		}

		public static void SoftwareReset()
		{
			isSoftwareReset = true;
			OnSoftwareReset.Call();
			UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.SoftwareReset.ToString());
		}
	}
}
