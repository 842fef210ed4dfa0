using System.Collections.Generic;

namespace Cute
{
	/// <summary>
	/// The framework's own APIs (sign-up, account transfer, payment) and their paths relative to
	/// the application server.
	/// </summary>
	public static class CuteNetworkDefine
	{
		/// <summary>
		/// SignUp is the first member, so a task that leaves its type unset signs up.
		/// </summary>
		public enum ApiType
		{
			SignUp,
			GameStartCheck,
			BirthUpdate,
			AccountMigration,
			GetGameDataBySocialAccount,
			GetTransitionCode,
			GetGameDataByTransitionCode,
			TransitionCodeMigration,
			PaymentItemList,
			PaymentStart,
			PaymentFinish,
			PaymentCancel,
			PaymentSendLog,
			PaymentPCItemList,
			PaymentPCStart,
			PaymentPCFinish,
			SteamMicroTxnInit,
		}

		/// <summary>
		/// Social account types, numbered as the server's social_account_type.
		/// </summary>
		public enum ACCOUNT_TYPE
		{
			GOOGLE_PLAY = 1,
			GAME_CENTER = 2,
			FACEBOOK = 3,
		}

		public static Dictionary<ApiType, string> ApiUrlList = new Dictionary<ApiType, string>()
		{
			{ ApiType.SignUp, "tool/signup" },
			{ ApiType.GameStartCheck, "check/game_start" },
			{ ApiType.BirthUpdate, "user/update_birth" },
			{ ApiType.AccountMigration, "account/update_social_account" },
			{ ApiType.GetGameDataBySocialAccount, "account/get_game_data_by_social_account" },
			{ ApiType.GetTransitionCode, "account/publish_transition_code" },
			{ ApiType.GetGameDataByTransitionCode, "account/get_game_data_by_transition_code" },
			{ ApiType.TransitionCodeMigration, "account/migrate_by_transition_code" },
			{ ApiType.PaymentItemList, "payment/item_list" },
			{ ApiType.PaymentStart, "payment/start" },
			{ ApiType.PaymentFinish, "payment/finish" },
			{ ApiType.PaymentCancel, "payment/cancel" },
			{ ApiType.PaymentSendLog, "payment/send_log" },
			{ ApiType.PaymentPCItemList, "payment_pc/item_list" },
			{ ApiType.PaymentPCStart, "payment_pc/start" },
			{ ApiType.PaymentPCFinish, "payment_pc/finish" },
			{ ApiType.SteamMicroTxnInit, "payment_pc/steam_micro_txn_init" },
		};
	}
}
