/*
 * Holds one appeal entry per shop section, read from the my-page response. SetShopNotification
 * replaces all four entries from the shop_notification object and uses the response's server time
 * to build each remaining time. The constructor fills every entry with an empty appeal, so the
 * properties are never null.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ショップの各売り場(スリーブ、リーダースキン、カードパック、構築済みデッキ)の宣伝。
	/// 期間限定なら残り時間、新しい商品があればNEW、コラボなら専用の表示をマイページで出す。
	/// </summary>
	public class ShopNotification
	{
		/// <summary>売り場1つの宣伝</summary>
		public class ShopAppealInfo
		{
			/// <summary>期間限定の残り時間(期間限定でなければnull)</summary>
			public RemainTime RemainTime;
			public bool IsNew;
			public bool IsCollaborationPanel;
		}

		/// <summary>
		/// Key of the object inside "data"; each section under it uses the three keys below.
		/// </summary>
		private const string KEY_NOTIFICATION = "shop_notification";
		private const string KEY_END_TIME = "end_time";
		private const string KEY_IS_NEW = "is_new";
		private const string KEY_IS_COLLABORATION = "is_collaboration";

		public ShopAppealInfo AppealSleeve { get; private set; }
		public ShopAppealInfo AppealLeaderSkin { get; private set; }
		public ShopAppealInfo AppealCardPack { get; private set; }
		public ShopAppealInfo AppealBuildDeck { get; private set; }

		public ShopNotification()
		{
			AppealSleeve = new ShopAppealInfo();
			AppealLeaderSkin = new ShopAppealInfo();
			AppealCardPack = new ShopAppealInfo();
			AppealBuildDeck = new ShopAppealInfo();
		}

		/// <summary>マイページの返事から宣伝を読む。無い売り場は宣伝なし</summary>
		public void SetShopNotification(JsonData response)
		{
			JsonData data = response["data"];
			// Without the notification key, the current entries are kept rather than reset.
			if (!data.Keys.Contains(KEY_NOTIFICATION))
			{
				return;
			}
			JsonData notification = data[KEY_NOTIFICATION];
			// The server time from the response headers is passed to every RemainTime, so that all
			// sections measure from the same moment.
			double serverTime = response["data_headers"]["servertime"].ToDouble();
			AppealSleeve = Parse(notification, "sleeve", serverTime);
			AppealLeaderSkin = Parse(notification, "leader_skin", serverTime);
			AppealCardPack = Parse(notification, "card_pack", serverTime);
			AppealBuildDeck = Parse(notification, "build_deck", serverTime);
		}

		private static ShopAppealInfo Parse(JsonData notification, string key, double serverTime)
		{
			var info = new ShopAppealInfo();
			// A missing section gives an empty appeal: null RemainTime, IsNew false and
			// IsCollaborationPanel false.
			if (!notification.Keys.Contains(key))
			{
				return info;
			}
			JsonData appeal = notification[key];
			// A remaining time is built only when end_time is present and not null.
			if (appeal.Keys.Contains(KEY_END_TIME) && appeal[KEY_END_TIME] != null)
			{
				info.RemainTime = new RemainTime(appeal[KEY_END_TIME].ToString(), serverTime);
			}
			info.IsNew = appeal.Keys.Contains(KEY_IS_NEW) && appeal[KEY_IS_NEW].ToBoolean();
			info.IsCollaborationPanel = appeal.Keys.Contains(KEY_IS_COLLABORATION) && appeal[KEY_IS_COLLABORATION].ToBoolean();
			return info;
		}
	}
}
