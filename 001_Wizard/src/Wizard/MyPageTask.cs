/*
 * Request tasks that each pick an API type in their constructor, optionally build a request
 * parameter object, and override Parse to copy the server's JSON response into shared static
 * stores under Data. Most Parse overrides call base.Parse first and return its code untouched when
 * it is not SUCCESS, so shared state stays as it was. The ranking tasks instead write null into
 * their slot when the parse fails or the data node is missing. MyPageTask spreads one response
 * across many stores and UI pieces, including footer badges, a login-bonus dialog and a
 * maintenance notice. PackInfoTask rebuilds and sorts the shared pack list.
 */
using System;
using Cute;
using LitJson;
using System.Collections.Generic;
using Logger = Cute.Logger;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// Loads the home page data; one successful Parse replaces Data.MyPage.data and also updates
	/// the load, arena, colosseum and several other Data stores.
	/// </summary>
	public class MyPageTask : BaseTask
	{
		/// <summary>
		/// Key used both for the presence check and for reading the maintenance notice time.
		/// </summary>
		private const string MAINTENANCE_TIME_KEY = "maintenance_time";

		public MyPageTask()
		{
			type = ApiType.Type.Mypage;
		}

		/// <summary>
		/// Builds the request parameters with the device carrier and stores them in Params.
		/// </summary>
		public void SetParameter()
		{
			var param = new MyPageTaskParam();
			param.carrier = DeviceManager.GetCarrier();
			this.Params = param;
		}

		/// <summary>
		/// Works only after the base check returns SUCCESS; from there it overwrites the page state
		/// in a fixed order, so any field it does not assign keeps the default of the fresh
		/// MyPageDetail created below.
		/// </summary>
		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}

			// マイページ情報更新
			Data.MyPage.data = new MyPageDetail();
			// The list is created here, before the maintenance loop further down appends to it.
			Data.MyPage.data.maintenance_code_list = new List<NetworkDefine.MAINTENANCE_TYPE>();
			// Reset to 0 first; the unread present count read below overwrites it.
			Data.MyPage.data.unread_mail_count = 0;
			// The user name goes into the load data, not the page detail.
			Data.Load.data.user_info.name = ResponseData["data"]["user_info"]["name"].ToString();
			Data.MyPage.data.unreceived_mission_reward_count = ResponseData["data"]["unreceived_mission_reward_count"].ToInt();
			// その他バッジ
			Data.MyPage.data.ReceiveFriendApplyCount = ResponseData["data"]["receive_friend_apply_count"].ToInt();
			// Called once the friend-apply count is stored, before the rest of the response is
			// parsed.
			UIManager.GetInstance()._Footer.UpdateOtherBadgeIcon();
			// ギルド申請情報
			Data.MyPage.data.GuildNotification.SetGuildNotification(ResponseData["data"]["guild_notification"]);
			// 未読プレゼント
			Data.MyPage.data.unread_mail_count = ResponseData["data"]["unread_present_count"].ToInt();
			
			// お知らせ
			Data.MyPage.data.last_announce_id = ResponseData["data"]["last_announce_id"].ToInt();
			// A missing or malformed announce time is swallowed here, so last_announce_time keeps
			// the default of the new MyPageDetail and parsing continues.
			try
			{
				Data.MyPage.data.last_announce_time = DateTime.Parse(ResponseData["data"]["last_announce_update_time"].ToString());
			}
			catch(Exception)
			{
			}
			  // 機能メンテ
			JsonData maintenances = ResponseData["data"]["feature_maintenance_list"];
			// Each number is cast straight to MAINTENANCE_TYPE; an empty list leaves
			// maintenance_code_list empty.
			for(int i = 0; i < maintenances.Count; ++i)
			{
				Data.MyPage.data.maintenance_code_list.Add((NetworkDefine.MAINTENANCE_TYPE)maintenances[i].ToInt());
			}

			// Sealed data and assets are removed before ArenaData is rebuilt from this response.
			SealedController.RemoveDataAndAsset();
			
			// A new ArenaData replaces the old one, then receives the whole data node for its
			// sealed part.
			Data.ArenaData = new ArenaData(ResponseData["data"]["arena_info"]);
			Data.ArenaData.SetSealedMyPageResponseData(ResponseData["data"]);
			
            // 親善大戦
            Data.MyPage.data._isJoinConvention = ResponseData["data"]["convention"]["is_join_tournament"].ToBoolean();
            // The start time is set only when the value is present; it is converted to local time
            // and kept as a formatted long date-time string.
            if (ResponseData["data"]["convention"]["recent_start_date"] != null)
            {
                Data.MyPage.data._conventionBattleStartTime = ConvertTime.ToLocal(DateTime.Parse(ResponseData["data"]["convention"]["recent_start_date"].ToString()), ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
            }
            Data.MyPage.data._isAdminWatcher = ResponseData["data"]["convention"]["is_admin_watch_user"].ToBoolean();

			// 前回終了していないバトルが存在するフラグ
			if (ResponseData["data"].Keys.Contains("unfinished_battle_exists"))
			{
				// This flag, like the room flag below, is left untouched when its key is absent.
				Data.MyPage.data.IsExistUnfinishedBattle = ResponseData["data"]["unfinished_battle_exists"].ToBoolean();

				// The wait time is read only when an unfinished battle exists.
				if (Data.MyPage.data.IsExistUnfinishedBattle)
				{
					// バトル終了待機時間
					Data.MyPage.data.BattleFinishWaitTime = ResponseData["data"]["battle_finish_wait_time"].ToInt();
				}
			}

			// 終了していないルームが存在するフラグ
			if (ResponseData["data"].Keys.Contains("is_joined_room"))
			{
				Data.MyPage.data.IsExistUnfinishedRoom = ResponseData["data"]["is_joined_room"].ToBoolean();
			}

			// Reinitialised from total_bp_period on every successful page load.
			Data.TotalBpPeriodInfo.Initialize(ResponseData["data"]["total_bp_period"]);

			// ログインボーナス受け取りあり
			if (ResponseData["data"].Keys.Contains("can_give_daily_login_bonus")
				&& ResponseData["data"]["can_give_daily_login_bonus"].ToBoolean())
			{
				// When the bonus can still be given, a dialog with the back-to-title button layout
				// is created at depth 10 with its fade button turned off. Parse does not stop here
				// and goes on filling the remaining fields.
				SystemText systemText = Data.SystemText;
				DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetTitleLabel(systemText.Get("Dia_LoginBonus_001_Title"));
				dialog.SetText(systemText.Get("Dia_LoginBonus_001_Body"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BackToTitleBtn);
				dialog.SetPanelDepth(10);
				dialog.SetFadeButtonEnabled(false);

			}
			
			// 受け取り設定
			Data.Load.data.user_config.ReceivedInvite = ResponseData["data"]["user_config"]["receive_invitation"].ToInt() == 1 ? true : false;
			// Each setting is true only when the server sends 1; any other number gives false.
			Data.Load.data.user_config.ReceivedInviteInBattle = ResponseData["data"]["user_config"]["receive_invitation_in_battle"].ToInt() == 1 ? true : false;
			Data.Load.data.user_config.ReceivedInviteInOffline = ResponseData["data"]["user_config"]["receive_invitation_in_offline"].ToInt() == 1 ? true : false;
			// The invite count is stored in the load data next to the invite settings.
			Data.Load.data.ReceiveInviteCount = ResponseData["data"]["friend_battle_invite_count"].ToInt();

			// バナー
			Data.MyPage.data._bannerList = new List<MyPageBannerBase.BannerInfo>();
			// The main banner list is always recreated, so it is empty when the key is absent;
			// entries are parsed by BannerInfo.Parse and kept in server order.
			if (ResponseData["data"].Keys.Contains("banner"))
			{
				JsonData bannerList = ResponseData["data"]["banner"];
				for (var i = 0; i < bannerList.Count; ++i)
				{
					MyPageBannerBase.BannerInfo info = new MyPageBannerBase.BannerInfo();
					info.Parse(bannerList[i]);
					Data.MyPage.data._bannerList.Add(info);
				}
			}

			// サブバナー
			if (ResponseData["data"].Keys.Contains("sub_banner_list"))
			{
				// Unlike the main banners, the sub-banner list is replaced only when its key
				// exists.
				Data.MyPage.data._subBannerInfoList = new List<MyPageBannerBase.BannerInfo>();
				JsonData subBannerList = ResponseData["data"]["sub_banner_list"];
				for (var j = 0; j < subBannerList.Count; ++j)
				{
					MyPageBannerBase.BannerInfo info = new MyPageBannerBase.BannerInfo();
					info.Parse(subBannerList[j]);
					Data.MyPage.data._subBannerInfoList.Add(info);
				}
			}

			// メンテナンス通知
			if (ResponseData["data"].Keys.Contains(MAINTENANCE_TIME_KEY))
			{
				// The parsed time is passed to the page menu instance, which shows the notice.
				var maintenanceTime = DateTime.Parse(ResponseData["data"][MAINTENANCE_TIME_KEY].ToString());
				MyPageMenu.Instance.ShowMaintenanceNotification(maintenanceTime);
			}

			// プレミアムコロシアム入場情報
			ColosseumEntryInfoTask.SetColosseumInfo(ResponseData);
			
			// Set after SetColosseumInfo and before the arena badge refresh that follows.
			Data.ArenaData.ColosseumData.IsFreeEntry = ResponseData["data"]["is_available_colosseum_free_entry"].ToBoolean();
			UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();

			// The next reset time is filled only while it still holds DateTime.MinValue, so later
			// page loads keep the first end_time read from master_point_ranking_period.
			if (Data.Load.data.MasterResetNextTime == DateTime.MinValue)
			{
				JsonData masterPointRankingPeriod = ResponseData["data"]["master_point_ranking_period"];
				Data.Load.data.MasterResetNextTime = DateTime.Parse(masterPointRankingPeriod["end_time"].ToString());
			}

			// Three cases: an absent key leaves CampaignBattleWin as it is, a null value clears
			// it, and any other value is parsed into it.
			if (ResponseData["data"].Keys.Contains("treasure_info"))
			{
				// 宝箱台情報.
				JsonData treasureInfo = ResponseData["data"]["treasure_info"];
				CampaignBattleWin cbw = Data.MyPage.data.CampaignBattleWin;
				if (treasureInfo != null)
				{
					cbw.Parse(treasureInfo);
				}
				else
				{
					cbw.Clear();
				}
			}

			Data.MyPage.data._lotteryData = Wizard.Lottery.LotteryLoadTaskData.Parse(ResponseData);

			Data.Load.data.user_crystal_count.ParseSpecialCrystal(ResponseData);

			Data.MyPage.data.ShopNotification.SetShopNotification(ResponseData);

			// Room rules are appended after everything above; see ParseRoomRule.
			ParseRoomRule();

			// The integer is cast straight to eStatus.
			Prerelease.Status = (Prerelease.eStatus) ResponseData["data"]["pre_release_status"].ToInt();

			// The server time and the local realtimeSinceStartup are captured together, so both
			// mark the moment this response was parsed.
			Data.MyPage.data.ServerUnixTime = ResponseData["data_headers"]["servertime"].ToInt();
			Data.MyPage.data.SinceTime = UnityEngine.Time.realtimeSinceStartup;

			return result;
		}

		/// <summary>
		/// Appends the five fixed rules with an empty end-time string. Then it appends one entry
		/// for each room type listed in room_type_in_session, carrying its end time as a local long
		/// date-time string.
		/// </summary>
		private void ParseRoomRule()
		{
			// restはセッションで持たない
			RoomMatch.RoomConnectController.eRule[] types =
			{
				RoomMatch.RoomConnectController.eRule.Normal,
				RoomMatch.RoomConnectController.eRule.NormalBO3,
				RoomMatch.RoomConnectController.eRule.NormalBO5,
				RoomMatch.RoomConnectController.eRule.TwoPick,
				RoomMatch.RoomConnectController.eRule.TwoPickBackDraft,
			};
			foreach (var type in types)
			{
				Data.MyPage.data.RoomRule.Add(new RoomRuleInfo(type, string.Empty));
			}

			if (ResponseData["data"].Keys.Contains("room_type_in_session"))
			{
				var roomTypeInSession = ResponseData["data"]["room_type_in_session"];
				for (int i = 0; i < roomTypeInSession.Count; ++i)
				{
					var roomType = (RoomMatch.RoomConnectController.eRule)roomTypeInSession[i]["room_type"].ToInt();
					// The end time is converted to Unix seconds and back, with an int cast in
					// between, before it is converted to local time and formatted.
					var endTimeUnix = ConvertTime.DateTimeToUnixTime(DateTime.Parse(roomTypeInSession[i]["end_time"].ToString()));
					var endTimeDateTime = ConvertTime.UnixTimeToDateTime((int)endTimeUnix);
					var timeString = ConvertTime.ToLocal(endTimeDateTime, ConvertTime.FORMAT.TIME_DATE_LONG).ToString();
					Data.MyPage.data.RoomRule.Add(new RoomRuleInfo(roomType, timeString));
				}
			}
		}

		/// <summary>
		/// Request body for MyPageTask; carrier stays empty unless SetParameter fills it.
		/// </summary>
		public class MyPageTaskParam : BaseParam
		{
			public string carrier = string.Empty;
		}
	}

	/// <summary>
	/// Refreshes only the special crystal counts from the response.
	/// </summary>
	public class SpecialCrystalTaskInfo : BaseTask
	{
		public SpecialCrystalTaskInfo()
		{
			type = ApiType.Type.SpecialCrystalInfo;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}

			Data.Load.data.user_crystal_count.ParseSpecialCrystal(ResponseData);
			return result;
		}
	}

	public class ConventionInfoTask : BaseTask
	{
		public ConventionInfoTask()
		{
			type = ApiType.Type.ConventionInfo;
			// Created up front, so OfflineConventionList is never null, even when Parse returns
			// early.
			OfflineConventionList = new ConventionList();
		}

		public ConventionList OfflineConventionList { get; private set; }

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}

			// The parsed tournaments stay on this task instance, and the caller reads them through
			// OfflineConventionList.
			OfflineConventionList.Parse(ResponseData["data"]["tournament_list"]);
			
			return result;
		}
	}
	
	public class PackInfoTask : BaseTask
	{
		public bool isNewCardPack = false;

		/// <summary>
		/// The API type comes from the caller, so the same parsing serves whichever pack endpoint
		/// is passed in.
		/// </summary>
		public PackInfoTask(ApiType.Type apiType)
		{
			type = apiType;
		}

		public void SetParameter()
		{
			PackInfoTaskParam param = new PackInfoTaskParam();
			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if( result != (int)eResult.SUCCESS) {
				return result;
			}

			// Cleared only after a successful base parse, so a failed call keeps the previous pack
			// list.
			Data.PackInfo.dataList.Clear();
			
			JsonData packConfigList = ResponseData["data"]["pack_config_list"];

			for(var i = 0; i < packConfigList.Count; i++){
				JsonData packConfig = packConfigList[i];
				PackConfig info = new PackConfig();
				info.parent_gacha_id = packConfig["parent_gacha_id"].ToInt();
				info.gacha_type = packConfig["gacha_type"].ToInt();
				if(packConfig["gacha_detail"] != null){
					string tmp = packConfig["gacha_detail"].ToString();
					// Turns each two-character backslash-n sequence from the server into a real
					// line break.
					info.gacha_detail = tmp.Replace("\\n","\n");
				}
				info._packCategory = (PackCategory)System.Enum.ToObject(typeof(PackCategory), packConfig["pack_category"].ToInt());
				info.commence_date = packConfig["commence_date"].ToString();
				info.complete_date = packConfig["complete_date"].ToString();
				// Remaining time is computed from complete_date against the servertime response
				// header, not the device clock.
				info.RemainTime = new RemainTime(info.complete_date, ResponseData["data_headers"]["servertime"].ToDouble());
				info.IsHideNotEnoughBuy = packConfig["is_hide"].ToBoolean();
				info.OpenCount = packConfig["open_count"].ToInt();
				info.OpenCountLimit = packConfig["open_count_limit"].ToInt();
				// Special packs take their long name from card set 90002; every other pack uses
				// its parent_gacha_id.
				int cardsetId = info.IsSpecialCardPack ? 90002 : info.parent_gacha_id;
				info.gacha_title = Data.Master.CardSetNameMgr.Get(cardsetId.ToString()).LongName;

				// Both sleeve ids fall back to 3000011 when their keys are missing.
				info._sleeve_id = packConfig.Keys.Contains("sleeve_id")
					? packConfig["sleeve_id"].ToInt()
					: 3000011;

				info._special_sleeve_id = packConfig.Keys.Contains("special_sleeve_id")
					? packConfig["special_sleeve_id"].ToInt()
					: 3000011;

				// Override ids are assigned only when the server sends a non-null value.
				if (packConfig["override_draw_effect_pack_id"] != null)
				{
					info.OverrideDrawEffectPackId = packConfig["override_draw_effect_pack_id"].ToInt();
				}

				if (packConfig["override_ui_effect_pack_id"] != null)
				{
					info.OverrideUIEffectPackId = packConfig["override_ui_effect_pack_id"].ToInt();
				}

				JsonData packBannerList = packConfig["cardpack_banner_list"];
				for(int j = 0; j < packBannerList.Count; j++){
					PackBannerData PackBannerData = new PackBannerData();
					PackBannerData.BannerFileName = packBannerList[j]["banner_name"].ToString();
					PackBannerData.BannerTitle = Data.SystemText.Get(packBannerList[j]["dialog_title"].ToString());
					info.ListPackBanner.Add(PackBannerData);
				}
				
				// Without gacha_point data, both counts are set to -1 and exchange is turned off.
				JsonData gachaPoint = packConfig["gacha_point"];
				if (gachaPoint != null)
				{
					info.GachaPoint = gachaPoint["gacha_point"].ToInt();
					info.ExchangeableGachaPoint = gachaPoint["exchangeable_gacha_point"].ToInt();
					info.IsExchangeableGachaPoint = gachaPoint["is_exchangeable_gacha_point"].ToBoolean();
				}
				else
				{
					info.GachaPoint = -1;
					info.ExchangeableGachaPoint = -1;
					info.IsExchangeableGachaPoint = false;
				}

				// A missing is_new key counts as false.
				info.IsNew = packConfig.Keys.Contains("is_new") && packConfig["is_new"].ToBoolean();
				
				JsonData childGachaInfo = packConfig["child_gacha_info"] ;
				for(int j = 0; j < childGachaInfo.Count; j++){
					JsonData childGachaInfoData = childGachaInfo[j];
					PackChildGachaInfo info1 = new PackChildGachaInfo();
					info1.gacha_id = childGachaInfoData["gacha_id"].ToInt();
					info1.type_detail = childGachaInfoData["type_detail"].ToInt();
					info1.cost = childGachaInfoData["cost"].ToInt();
					info1.count = childGachaInfoData["count"].ToInt();
					// UserGoodsId stays unset unless item_id is sent.
					if (childGachaInfoData.Keys.Contains("item_id"))
					{
						info1.UserGoodsId = childGachaInfoData["item_id"].ToLong();
					}
					if (childGachaInfoData.Keys.Contains("is_daily_single"))
					{
						info1.is_daily_single = childGachaInfoData["is_daily_single"].ToBoolean();
					}
					else
					{
						info1.is_daily_single = false;
					}
					info.child_gacha_info.Add(info1);
				}

				// Purchase info for a pre-release pack is built only when the pack is flagged as
				// one, using the same server time header.
				info.IsPrerelease = packConfig["is_pre_release"].ToBoolean();
				if (info.IsPrerelease)
				{
					info.PrereleasePurchaseInfo = new PrereleasePurchaseInfo(packConfig["pre_release_gacha_info"], ResponseData["data_headers"]["servertime"].ToDouble());
				}

				Data.PackInfo.dataList.Add(info);
			}
			// Sorted by parent_gacha_id in descending order, so ids 10, 12, 11 become 12, 11, 10.
			// List.Sort is not stable, so packs that share an id may change order.
			Data.PackInfo.dataList.Sort((PackConfig x, PackConfig y) =>
			{
                return y.parent_gacha_id.CompareTo(x.parent_gacha_id);
            });
            
			return result;
		}

		public class PackInfoTaskParam : BaseParam
		{
			public PackInfoTaskParam()
			{
			}
		}
	}

	public class PracticeInfoTask : BaseTask
	{
		public PracticeInfoTask()
		{
			type = ApiType.Type.PracticeInfo;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS) return result;

			// Each successful call replaces the practice manager with one built from the data
			// node.
			Data.PracticeDataMgr = new PracticeDataMgr(ResponseData["data"]);
			return result;
		}
	}

	public class PracticeStartTask : BaseTask
	{
		public PracticeStartTask()
		{
			type = ApiType.Type.PracticeStart;
		}
	}

	/// <summary>
	/// Fetches the master ranking for one format and period and stores it in Data.RankingMasterInfo
	/// at the index of that format.
	/// </summary>
	public class RankingMasterInfoTask : BaseTask
	{
		private readonly Format _format = Format.Max;

		public RankingMasterInfoTask(Format format, int periodId)
		{
			_format = format;
			// Format value 0 selects the rotation endpoint; any other value selects the unlimited
			// one.
			type = (int)format == 0 ? ApiType.Type.RankingMasterInfoRotation : ApiType.Type.RankingMasterInfoUnlimited;
			Params = new Param(periodId);
		}

		/// <summary>
		/// Does not return early: the slot becomes null when the base parse fails or the data node
		/// is null, so an old result is never left in place.
		/// </summary>
		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingMasterInfo[(int)_format]
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data);

			return result;
		}

		private class Param : BaseParam
		{
			public int period_id;

			public Param(int periodId)
			{
				period_id = periodId;
			}
		}
	}

	/// <summary>
	/// One response fills both the rotation and the unlimited history slots, each built from the
	/// same data node with its own format.
	/// </summary>
	public class RankingMasterMyHistoriesTask : BaseTask
	{
		public RankingMasterMyHistoriesTask()
		{
			type = ApiType.Type.RankingMasterMyHistories;
		}

		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingMasterMyHistories[(int)Format.Rotation]
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(data, Format.Rotation);
			Data.RankingMasterMyHistories[(int)Format.Unlimited]
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(data, Format.Unlimited);

			return result;
		}
	}

	/// <summary>
	/// Stores the ranking period list, or null on failure or missing data.
	/// </summary>
	public class RankingPeriodListTask : BaseTask
	{
		public RankingPeriodListTask()
		{
			type = ApiType.Type.RankingPeriodList;
		}

		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingPeriodList
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TableData.Ranking.RankingPeriodList(data);

			return result;
		}
	}

	/// <summary>
	/// Follows the same pattern as the master ranking task, but the request also carries a class
	/// id.
	/// </summary>
	public class RankingRankMatchClassInfoTask : BaseTask
	{
		private readonly Format _format = Format.Max;

		public RankingRankMatchClassInfoTask(Format format, int periodId, int classId)
		{
			_format = format;
			type = (int)format == 0 ? ApiType.Type.RankingRankMatchClassInfoRotation : ApiType.Type.RankingRankMatchClassInfoUnlimited;
			Params = new Param(periodId, classId);
		}

		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingRankMatchClassInfo[(int)_format]
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data);

			return result;
		}

		public class Param : BaseParam
		{
			public int period_id;
			public int class_id;

			public Param(int periodId, int classId)
			{
				period_id = periodId;
				class_id = classId;
			}
		}
	}

	/// <summary>
	/// Sealed ranking for one period; the result goes into a single shared slot rather than a
	/// per-format array.
	/// </summary>
	public class RankingSealedInfoTask : BaseTask
	{
		public RankingSealedInfoTask(int periodId)
		{
			type = ApiType.Type.RankingSealedInfo;
			Params = new Param(periodId);
		}

		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingSealedInfo
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data);

			return result;
		}

		private class Param : BaseParam
		{
			public int period_id;

			public Param(int periodId)
			{
				period_id = periodId;
			}
		}
	}

	/// <summary>
	/// Two Pick ranking for one period, stored the same way as the sealed ranking.
	/// </summary>
	public class RankingTwoPickInfoTask : BaseTask
	{
		public RankingTwoPickInfoTask(int periodId)
		{
			type = ApiType.Type.RankingTwoPickInfo;
			Params = new Param(periodId);
		}

		protected override int Parse()
		{
			int result = base.Parse();

			JsonData data = ResponseData["data"];

			bool result_data_is_valid = (result == (int)eResult.SUCCESS) && (data != null);
			Data.RankingTwoPickInfo
				= (false == result_data_is_valid) ? null : new Scripts.Network.Data.TaskData.Ranking.MonthlyRanking(data);

			return result;
		}

		private class Param : BaseParam
		{
			public int period_id;

			public Param(int periodId)
			{
				period_id = periodId;
			}
		}
	}

	public class ReplayDetailTask : BaseTask
	{
		public ReplayDetailTask()
		{
			type = ApiType.Type.ReplayDetail;
		}

		public void SetParameter(int viewerId, long battleId)
		{
			var param = new ReplayDetailTaskParam();
			param.viewer_id = viewerId;
			param.battle_id = battleId;
			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}

			JsonData data = ResponseData["data"];
			// Replaces the shared replay detail with one built from the data node.
			Data.ReplayBattleInfo = new ReplayDetailInfo(data);
			return result;
		}

		public class ReplayDetailTaskParam : BaseParam
		{
			public int viewer_id;
			public long battle_id;
		}
	}

	public class ReplayInfoTask : BaseTask
	{
		public ReplayInfoTask()
		{
			type = ApiType.Type.ReplayInfo;
		}

		public void SetParameter()
		{
			var param = new ReplayInfoTaskParam();
			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}

			// The replay list is replaced by a new list, filled in server order from the data
			// array.
			Data.ReplayInfo.Items = new List<ReplayInfoItem>();
			for (int i = 0; i < ResponseData["data"].Count; ++i)
			{
				JsonData info = ResponseData["data"][i];
				var item = new ReplayInfoItem();
				item.battle_type = info["battle_type"].ToInt();
				item.battle_id = info["battle_id"].ToLong();
				item.opponent_name = info["opponent_name"].ToString();
				item.class_id = info["class_id"].ToInt();
				item.opponent_class_id = info["opponent_class_id"].ToInt();
				item.opponent_country_code = info["opponent_country_code"].ToString();
				item.opponent_emblem_id = info["opponent_emblem_id"].ToString();
				item.opponent_degree_id = info["opponent_degree_id"].ToString();
				// Only the string 1 counts as a win.
				item.is_win = info["is_win"].ToString().Equals("1") ? true : false;
				item.battle_start_time = DateTime.Parse(info["battle_start_time"].ToString());
				// The numeric deck format is mapped through Data.ParseApiFormat.
				item.BattleFormat = Data.ParseApiFormat(info["deck_format"].ToInt());
				Data.ReplayInfo.Items.Add(item);
			}
			return result;
		}

		public class ReplayInfoTaskParam : BaseParam
		{
		}
	}

	public class BattleReportTask : BaseTask
    {
        public BattleReportTask()
        {
			type = ApiType.Type.BattleReport;
        }

        /// <summary>
        /// Besides the report itself, records the app version, the OS version and a device string
        /// made of the device name, a slash and the graphics device name.
        /// </summary>
        public void SetParameter(long battle_id, int report_type, string report_text)
		{
			string osVersion = DeviceManager.GetOsVersion();
			string deviceName = DeviceManager.GetDeviceName();
			deviceName += "/" + DeviceManager.GetGraphicsDeviceName(false);
			
			var param = new BattleReportTaskParam();
			param.battle_id = battle_id;
			param.report_type = report_type;
			param.report_text = report_text;
			param.appver = DeviceManager.GetAppVersionName();
			param.osver = osVersion;
			param.device = deviceName;
			this.Params = param;
		}

        /// <summary>
        /// Adds nothing to the base parse; its code is returned either way.
        /// </summary>
        protected override int Parse()
        {
			int result = base.Parse();
			if (result != (int)eResult.SUCCESS)
			{
				return result;
			}
			return result;
        }

        public class BattleReportTaskParam : BaseParam
        {
            public long battle_id;
            public int report_type;
            public string report_text;
            public string appver;
            public string osver;
            public string device;
        }
    }
}
