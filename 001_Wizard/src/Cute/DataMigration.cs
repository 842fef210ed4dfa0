using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Tracks an account link or data transfer started by opening an external URL. The outcome
	/// arrives later through URLScheme.
	/// </summary>
	public class DataMigration {

		public enum status
		{
			NONE = 0, //デフォルト
			OVER,	  //移行完了
			FAIL	  //移行失敗
		}

		private static bool inProgress = false;

		/// <summary>
		/// 連携通知
		/// </summary>
		/// <returns></returns>
		public static bool canCombine()
		{
			// A ViewerId of 0 makes linking unavailable.
			if (Certification.ViewerId == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 連携開始
		/// </summary>
		/// <returns></returns>
		public static void CombineStart(string url)
		{
			Application.OpenURL(url);
			// Stays true until ProgressOver is called.
			inProgress = true;
		}

		/// <summary>
		/// 連携成功チェック
		/// </summary>
		/// <returns></returns>
		public static bool isCombineSucceed()
		{
			int combine_flag = Toolbox.SavedataManager.GetInt("COMBINED", 0);
			// Only a stored 1 counts as linked. A missing key reads as 0.
			return ((combine_flag == 1) ? true : false);
		}

		/// <summary>
		/// 進行中確認
		/// </summary>
		/// <returns></returns>
		public static bool isProgressing()
		{
			return inProgress;
		}
		
		/// <summary>
		/// 進行終了
		/// </summary>
		/// <returns></returns>
		public static void ProgressOver()
		{
			inProgress = false;
			// Also clears the parsed callback, so a later check does not see the old result.
			URLScheme.Clear();
		}

		/// <summary>
		/// 連携成功
		/// </summary>
		/// <returns></returns>
		public static void CombineSucceed()
		{
			Toolbox.SavedataManager.SetInt("COMBINED", 1);
		}

		/// <summary>
		/// 連携失敗
		/// </summary>
		/// <returns></returns>
		public static void CombineFailed()
		{
		}


		/// <summary>
		/// データ移行開始
		/// </summary>
		/// <returns></returns>
		public static void MigrationStart(string url)
		{
			Application.OpenURL(url);
			inProgress = true;
		}

		/// <summary>
		/// データ移行完了
		/// </summary>
		/// <returns></returns>
		public static void MigrationSucceed()
		{
			// A successful transfer sets the same "COMBINED" flag as a successful link.
			CombineSucceed();
		}

		/// <summary>
		/// データ移行失敗
		/// </summary>
		/// <returns></returns>
		public static void MigrationFailed()
		{
		}

	}
}
