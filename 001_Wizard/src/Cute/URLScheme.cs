/*
 * Parses an incoming custom URL into static fields and routes the outcome to DataMigration. On iOS
 * the URL is split into scheme and host, and the host is split on dots and read either as a
 * campaign entry, when its first part equals IORI or ALIVE, or as process.result.value.
 * ProcessSetting then calls at most one DataMigration handler, picked by the first matching Is
 * check. Clear resets the parse results but not the campaign data, which ClearCampaignData resets,
 * and each new parse overwrites the previous one.
 */
using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// @class URLschem
	/// @brief URLscheme
	/// </summary>
	public class URLScheme
	{
		private static string process = string.Empty;
		private static string result = string.Empty;
		private static string scheme = string.Empty;
		private static int short_udid = 0;
		private static string udid = string.Empty;
		private static string error_code = string.Empty;
		private static string campaign_data = string.Empty;

		//アプリ種別
		private enum CPTYPE
		{
			IORI	= 1,
			ALIVE	= 2,
		}
		/// <summary>
		/// 0 means no campaign URL was read; otherwise a CPTYPE value.
		/// </summary>
		private static int app_type = 0;

        public static string CampaignData
        {
            get { return campaign_data; }
        }

		public static int AppType
		{
			get { return app_type; }
		}

		// Android のデータをセットする
		public static void URLSchemeStartAndroid() {
			// The Android path only clears the fields, so scheme stays empty and ProcessSetting
			// returns without calling DataMigration.
			GetURLSchemeParamsAndroid();
			ProcessSetting();
		}

		// ios のデータをセットする
		public static void URLSchemeStartiOS(string message) {
			GetURLSchemeParamsiOS(message);
			ProcessSetting();
		}

		public static bool IsCombineOK() {
			// Success counts only when the returned number equals Certification.ShortUdid; a
			// different number makes both combine checks false, so no handler runs.
			return process == COMBINE && result == OK && short_udid == Certification.ShortUdid;
		}

		public static bool IsCombineNG() {
			return process == COMBINE && result == NG && error_code != string.Empty;
		}

		public static bool IsMigrationOK() {
			return process == MIGRATION && result == OK && udid == Certification.Udid;
		}

		public static bool IsMigrationNG() {
			return process == MIGRATION && result == NG && error_code != string.Empty;
		}

		public static bool IsMigrationFinished() {
			// Such a result also satisfies IsMigrationNG, so ProcessSetting reports it through
			// MigrationFailed and callers tell it apart with this check.
			return process == MIGRATION && result == NG && error_code == EC_MIGRATION_ALREADY_RECORDED;
		}

		public static void Clear() {
			scheme = string.Empty;
			process = string.Empty;
			result = string.Empty;
			short_udid = 0;
			udid = string.Empty;
			error_code = string.Empty;
		}

        public static void ClearCampaignData()
        {
            campaign_data = string.Empty;
			app_type = 0;
        }

		// androidからの結果を取得
		private static void GetURLSchemeParamsAndroid() {
			URLScheme.Clear();
		}

		// iosからの結果を取得
		private static void GetURLSchemeParamsiOS( string url ) {
			URLScheme.Clear();

			if (url == string.Empty) {
				//ネイティブ側からurlschemeを受け取らない場合
				url = PlayerPrefs.GetString("iOSUrlScheme", string.Empty);
				PlayerPrefs.DeleteKey("iOSUrlScheme");
			}

			// Without "://" all fields stay cleared and ProcessSetting returns early.
			if (url.IndexOf("://") < 0) {
				return;
			}

			scheme = url.Substring(0, url.IndexOf("://"));
			AnalysisResult(url.Substring(url.IndexOf("://") + 3));// scheme と "://" を除く
		}

		private static void ProcessSetting() {
			if (scheme == string.Empty) {
				return;
			}
			
            // The checks are exclusive in order; the first match picks the handler.
            if (IsCombineOK()) {
                DataMigration.CombineSucceed();
            } else if (IsCombineNG()) {
                DataMigration.CombineFailed();
            } else if (IsMigrationOK()) {
			    DataMigration.MigrationSucceed();
            } else if (IsMigrationNG()) {
			    DataMigration.MigrationFailed();
            }
		}

		private static void AnalysisResult(string host) {
			string[] arr = host.Split(new char[] {'.'});

			int len = arr.Length;

			// Example: host "cg.ABC" gives app_type 1 and campaign_data "ABC"; process and result
			// stay empty, so no handler runs.
			if (len > 1 && arr[0] == IORI) {
				app_type = (int)CPTYPE.IORI;
				campaign_data = arr[1];
			} else if (len > 1 && arr[0] == ALIVE) {
				app_type = (int)CPTYPE.ALIVE;
				campaign_data = arr[1];
			} else {
				string last = string.Empty;

				// Copies at most the first three parts; parts after the third are ignored and a
				// shorter host leaves the rest empty.
				for (int i = 0; i < len; i++) {

					if (i == 0) {
						process = arr[0];
					}

					if (i == 1) {
						result = arr[1];
					}

					if (i == 2) {
						last = arr[2];
					}
				}

				if (!string.IsNullOrEmpty(last)) {
					if (result == OK) {
						if (process == COMBINE) {
							// Convert.ToInt32 throws FormatException for a non-numeric value and
							// OverflowException for one outside the int range.
							short_udid = System.Convert.ToInt32(last);
						} else if (process == MIGRATION) {
							udid = last;
						}
					} else if (result == NG) {
						// Example: host "migration.ng.3061" sets error_code to
						// EC_MIGRATION_ALREADY_RECORDED.
						error_code = last;
					}
				}
				
			}
		}

		private const string COMBINE    = "combine";
		private const string MIGRATION  = "migration";
		private const string OK         = "ok";
		private const string NG         = "ng";
		private const string IORI	   = "cg";
		private const string ALIVE      = "pc";

		/// <summary>
		/// Values compared with error_code; within this class only EC_MIGRATION_ALREADY_RECORDED is
		/// checked.
		/// </summary>
		public const string EC_MIGRATION_CANCEL			= "3070";
		public const string EC_COMBINE_CANCEL			= "3060";
		public const string EC_MIGRATION_ALREADY_RECORDED	= "3061";
		public const string EC_COMBINE_NO_URL			= "3054";
		public const string EC_MIGRATION_NO_URL			= "3063";
		public const string EC_COMBINE_EXEC_HAVE_RECORD	= "3057";
	}
}
