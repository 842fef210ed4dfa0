/*
 * Performs the load request and spreads its large reply over the client's shared state.
 * SetParameter sends the device carrier and the hash of the locally stored card master. Parse
 * builds a fresh LoadDetail in Data.Load.data and fills its lists from the reply. It writes other
 * sections straight into PlayerStaticData, the DataMgr from GameMgr, Data.ArenaData, the emblem,
 * degree and sleeve managers, and Data.User. The card master section is exposed through
 * CardMasterData, and login bonus entries are parsed by ParseLoginBonusInfo into the LoadDetail
 * created earlier in the same Parse.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Wizard.Scripts.Network;
using Wizard.Scripts.UI.Maintenance;
using Wizard.Scripts.Network.Data;


namespace Wizard
{
	public class LoadTask : BaseTask
	{
        /// <summary>
        /// Presence of this key decides whether Data.ArenaData is replaced; when the reply lacks
        /// it, the previous ArenaData object is kept.
        /// </summary>
        private const string ARENA_INFO_KEY = "arena_info";

        #region RequestJson部
        public class LoadTaskParam : BaseParam
        {
            public string carrier = "";			// キャリア
            public string card_master_hash = "";// 現状手元にあるカードマスターのハッシュ値
		}
		#endregion

		#region ResponseJson部
		/// <summary>
		/// Holds the card master section of the reply. card_master is read only when the key
		/// exists, so CardMasterJson stays null without it, while card_master_hash is read in every
		/// case.
		/// </summary>
		public class ResponceCardMasterData
		{
			public JsonData CardMasterJson = null;		// カードマスター
			public string CardMasterHash = "";			// カードマスターのハッシュ値

			public ResponceCardMasterData( JsonData data )
			{
				if( data.Keys.Contains( "card_master" ) == true  )
				{
					CardMasterJson = data["card_master"];
				}

                CardMasterHash = data["card_master_hash"].ToString();
			}
		}

		// 戻り値
        public ResponceCardMasterData CardMasterData
        {
            // Set only near the end of Parse, after the other sections have been read; it stays
            // null if Parse returns early on a failed base result.
            get;
            private set;
		}
		#endregion

        #region Task部
        public LoadTask()
        {
            this.type = ApiType.Type.Load;
        }

        /// <summary>
        /// APIへ渡す値(Param)を作成する
        /// </summary>
        public void SetParameter()
        {
            LoadTaskParam param = new LoadTaskParam();
            // Both values are read when SetParameter runs, so a card master saved locally
            // afterwards is not reflected in this request's hash.
            param.carrier = Cute.Toolbox.DeviceManager.GetCarrier();
            param.card_master_hash = Wizard.Scripts.UI.Maintenance.CardMasterLocalFileUtility.GetCardMasterHash();
            this.Params = param;
        }


        /// <summary>
        /// Jsonのパース
        /// </summary>
        /// <returns>JsonのResult（１：成功、それ以外：失敗）</returns>
        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            // A new LoadDetail replaces Data.Load.data before any field is read;
            // ParseLoginBonusInfo writes through Data.Load.data, so it targets this same object.
            LoadDetail loadData = null;
            Data.Load.data = loadData = new LoadDetail();
            loadData.UnlimitedRestrictedCardList = new List<UnlimitedRestrictedCard>();
            loadData.RotationCardSetList = new List<int>();
            loadData.OverwriteGetRedEtherDict = new Dictionary<string, int>();
            loadData.OverwriteUseRedEtherDict = new Dictionary<string, int>();
            loadData.user_info = new UserInfo();
            loadData.user_crystal_count = new UserCrystalCount();
            loadData.user_tutorial = new UserTutorial();
            loadData.acquired_emblem_list = new List<long>();
            loadData.acquired_degree_list = new List<int>();
            loadData._acquiredSkinList = new List<int>();
            loadData.acquired_sleeve_list = new List<long>();
            loadData.user_card_list = new List<UserCard>();
            loadData.user_config = new UserConfig();
            loadData.default_deck_list = new List<DefaultDeck>();
            // Two rank entries, filled later from the user_rank keys "1" and "2".
            loadData.user_rank = new UserRank[2] { new UserRank(), new UserRank() };
            loadData.rank_info_list = new List<RankInfo>();
            loadData.class_chara_exp_list = new List<ClassCharaExp>();
            loadData.loading_exclusion_card_list = new List<int>();
            // Five flags, indexed 0 pack, 1 arena_2pick, 2 arena_sealed, 3 arena_colosseum and 4
            // special_shop, as set in the loot box block below.
            loadData.loot_box_reguration = new bool[5];

            var dataResponse = ResponseData["data"];

            GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds( dataResponse["maintenance_card_list"] );

            // Each entry pairs a base_card_id with a count, e.g. {base_card_id: 100, count: 1}
            // becomes UnlimitedRestrictedCard(100, 1).
            for (int i = 0; i < dataResponse["unlimited_restricted_base_card_id_list"].Count; i++)
            {
                var dataUnlimitedRestrictedBaseCardIdList = dataResponse["unlimited_restricted_base_card_id_list"][i];
                loadData.UnlimitedRestrictedCardList.Add(new UnlimitedRestrictedCard(dataUnlimitedRestrictedBaseCardIdList["base_card_id"].ToInt(), dataUnlimitedRestrictedBaseCardIdList["count"].ToInt()));
            }

            for (int i = 0; i < dataResponse["rotation_card_set_id_list"].Count; i++)
            {
                loadData.RotationCardSetList.Add(dataResponse["rotation_card_set_id_list"][i]["card_set_id"].ToInt());
            }

			// The get and use overrides are independent: an entry with only get_red_ether lands in
			// OverwriteGetRedEtherDict alone. Keys are card IDs as strings, and Dictionary.Add
			// throws if the same card_id appears twice for the same dictionary.
			for( int i = 0 ; i < dataResponse["red_ether_overwrite_list"].Count ; ++i )
			{
				var data = dataResponse["red_ether_overwrite_list"][i];
				var cardId = data["card_id"].ToString();
				
				if( data.Keys.Contains( "get_red_ether" ) == true )
				{
					var get = data["get_red_ether"].ToInt();
					loadData.OverwriteGetRedEtherDict.Add( cardId, get );
				}
				if( data.Keys.Contains( "use_red_ether" ) == true )
				{
					var use = data["use_red_ether"].ToInt();
					loadData.OverwriteUseRedEtherDict.Add( cardId, use );
				}
			}

            var user_info = loadData.user_info;
            {
                var data = dataResponse["user_info"];
                user_info.name = data["name"].ToString();
                user_info.birth_day = data["birth"].ToString();
                user_info.selected_emblem_id = data["selected_emblem_id"].ToLong();
                user_info.selected_degree_id = data["selected_degree_id"].ToInt();
                var countryCode = data["country_code"];
                // A JSON null for country_code gives a null node, which is stored as an empty
                // string.
                user_info.country_code = countryCode != null ? countryCode.ToString() : string.Empty;
                // These official-user flags go to the static PlayerStaticData rather than
                // loadData, and only the value 1 counts as true.
                PlayerStaticData.IsOfficialUser = (data["is_official"].ToInt() == 1);
                PlayerStaticData.IsOfficialUserDisplay = (data["is_official_mark_displayed"].ToInt() == 1);
            }

            // ルートボックス規制情報
            {
                var data = dataResponse["loot_box_regulation"];
                // An empty regulation object sets all five flags to false; otherwise each flag is
                // true only when its field equals 1, so for example pack 2 reads as false.
                if (data.Count > 0)
                {
                    loadData.loot_box_reguration[0] = data["pack"].ToInt() == 1 ? true : false;
                    loadData.loot_box_reguration[1] = data["arena_2pick"].ToInt() == 1 ? true : false;
                    loadData.loot_box_reguration[2] = data["arena_sealed"].ToInt() == 1 ? true : false;
                    loadData.loot_box_reguration[3] = data["arena_colosseum"].ToInt() == 1 ? true : false;
                    loadData.loot_box_reguration[4] = data["special_shop"].ToInt() == 1 ? true : false;
                }
                else
                {
                    for (int i = 0; i < 5; i++)
                    {
                        loadData.loot_box_reguration[i] = false;
                    }
                }
            }

            {
                var data = dataResponse["user_crystal_count"];
                loadData.user_crystal_count.SetUserCrystalCount(data);
                loadData.user_crystal_count.ParseSpecialCrystal(ResponseData);
            }

            {
                var data = dataResponse["user_item_list"];
                for (int i = 0; i < data.Count; i++)
                {
                    // Item counts are written into PlayerStaticData by item_id and number as they
                    // arrive; they are not kept in loadData.
                    PlayerStaticData.UpdateItemNum(data[i]["item_id"].ToInt(), data[i]["number"].ToInt());
                }

                PlayerStaticData.UserSpotCardPointCount = dataResponse["spot_point"].ToInt();
            }

			if (dataResponse.Keys.Contains(ARENA_INFO_KEY))
			{
				Data.ArenaData = new ArenaData(dataResponse[ARENA_INFO_KEY]);
                // The colosseum free-entry flag is read only when arena_info is present, and it is
                // set on the ArenaData that was just created.
                Data.ArenaData.ColosseumData.IsFreeEntry = dataResponse["is_available_colosseum_free_entry"].ToBoolean();
			}

            loadData.ReceiveInviteCount = dataResponse["friend_battle_invite_count"].ToInt();
            loadData.user_tutorial.Update(dataResponse["user_tutorial"]);

            // The rotation and unlimited deck lists are kept as raw JsonData nodes. The
            // pre-rotation list is set only if its key exists, so otherwise
            // UserDeckListPreRotation keeps whatever the new LoadDetail starts with.
            loadData.UserDeckListRotation = dataResponse["user_deck_rotation"]["user_deck"];
            loadData.UserDeckListUnlimited = dataResponse["user_deck_unlimited"]["user_deck"];
            if (dataResponse.Keys.Contains("user_deck_pre_rotation"))
            {
                loadData.UserDeckListPreRotation = dataResponse["user_deck_pre_rotation"]["user_deck"];
            }

            // 獲得エンブレムリスト

            loadData._defaultEmblemId = dataResponse["default_setting"]["default_emblem_id"].ToInt();

            for (int i = 0; i < dataResponse["user_emblem_list"].Count; i++)
            {
                var emblemId = dataResponse["user_emblem_list"][i]["emblem_id"].ToLong();
                // When the emblem manager already exists, each owned emblem is marked acquired and
                // not new on it directly; otherwise the ID is collected in acquired_emblem_list
                // instead. Degrees and sleeves below follow the same rule.
                if (Data.Master.EmblemMgr != null)
                {
                    Data.Master.EmblemMgr.Acquired(emblemId);
                    Data.Master.EmblemMgr.UnsetNew(emblemId);
                }
                else
                {
                    loadData.acquired_emblem_list.Add(emblemId);
                }
            }

            // 獲得階位リスト
            loadData._defaultDegreeId = dataResponse["default_setting"]["default_degree_id"].ToInt();

            int degreeId = 0;
            for (int i = 0; i < dataResponse["user_degree_list"].Count; i++)
            {
                degreeId = (int)dataResponse["user_degree_list"][i]["degree_id"];
                if (Data.Master.DegreeMgr != null)
                {
                    Data.Master.DegreeMgr.Acquired(degreeId);
                    Data.Master.DegreeMgr.UnsetNew(degreeId);
                }
                else
                {
                    loadData.acquired_degree_list.Add(degreeId);
                }
            }

            // 獲得ユーザースキンリスト
            for (int i = 0; i < dataResponse["user_leader_skin_list"].Count; ++i)
            {
                var data = dataResponse["user_leader_skin_list"][i];
                bool isOwned = data["is_owned"].ToBoolean();
                // Only skins with is_owned true are recorded; entries with is_owned false are
                // skipped.
                if (isOwned)
                {
                    loadData._acquiredSkinList.Add(data["leader_skin_id"].ToInt());
                }
            }

            // 獲得カードスリーブリスト
            for (int i = 0; i < dataResponse["user_sleeve_list"].Count; i++)
            {
                var sleeveId = dataResponse["user_sleeve_list"][i]["sleeve_id"].ToLong();
                if (Data.Master.SleeveMgr != null)
                {
                    Data.Master.SleeveMgr.Acquired(sleeveId);
                    Data.Master.SleeveMgr.UnsetNew(sleeveId);
                }
                else
                {
                    loadData.acquired_sleeve_list.Add(sleeveId);
                }
            }

            {
                var dataUserCardList = dataResponse["user_card_list"];
                var cardList = GameMgr.GetIns().GetDataMgr().FavoriteCardList;
                for (int i = 0; i < dataUserCardList.Count; i++)
                {
                    var data = dataUserCardList[i];
                    UserCard userCard = new UserCard();
                    int cardId = userCard.card_id = data["card_id"].ToInt();
                    userCard.number = data["number"].ToInt();

                    // Any nonzero is_protected appends the card ID to the DataMgr's
                    // FavoriteCardList; that list is not cleared in this method.
                    if (data["is_protected"].ToInt() != 0)
                    {
                        cardList.Add(cardId);
                    }

                    loadData.user_card_list.Add(userCard);
                }
            }

            // The class list and the rank match list are handed to the DataMgr together in one
            // call.
            GameMgr.GetIns().GetDataMgr().SetClassPrm(dataResponse["user_class_list"], dataResponse["user_rank_match_list"]);

			{
			    var dataDefaultDeckList = dataResponse["default_deck_list"];
                for (int i = 0; i < dataDefaultDeckList.Count; i++)
                {
                    var data = dataDefaultDeckList[i];
                    DefaultDeck defaultDeck = new DefaultDeck();
                    defaultDeck.class_chara_id = (int)data["class_id"];

                    // card_id_array is copied into an int array of the same length, e.g. [101,
                    // 102] becomes {101, 102}.
                    var cardIdArray = data["card_id_array"];
                    int[] intCardIdArray = new int[cardIdArray.Count];
                    for (int j = 0; j < cardIdArray.Count; j++)
                    {
                        intCardIdArray[j] = cardIdArray[j].ToInt();
                    }

                    defaultDeck.card_id_array = intCardIdArray;
                    defaultDeck.is_complete_deck = (int)data["is_complete_deck"];
                    defaultDeck.is_available_deck = (int)data["is_available_deck"];

                    loadData.default_deck_list.Add(defaultDeck);
                }
                
                loadData.user_info.RankMatchTotalWinCount = dataResponse["user_rank_match_total_win"].ToInt();
                // user_rank is an object keyed "1" and "2": index 0 reads key "1" and index 1
                // reads key "2". When the node is null, both UserRank objects stay as constructed.
                if (dataResponse["user_rank"] != null)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        var rank = loadData.user_rank[i];
                        var data = dataResponse["user_rank"][(i + 1).ToString()];
                        rank.Initialize(data);
                    }
                }
			    var dataRankInfo = dataResponse["rank_info"];
                for (int i = 0; i < dataRankInfo.Count; i++)
                {
                    var data = dataRankInfo[i];
                    RankInfo rankInfo = new RankInfo();
                    rankInfo.RankId = data["rank_id"].ToInt();
                    rankInfo.rank_name = data["rank_name"].ToString();
                    rankInfo.necessary_point = data["necessary_point"].ToInt();
                    rankInfo.accumulate_point = data["accumulate_point"].ToInt();
                    rankInfo.match_count = data["match_count"].ToInt();
                    rankInfo.necessary_win = data["necessary_win"].ToInt();
                    rankInfo.reset_lose = data["reset_lose"].ToInt();

                    loadData.rank_info_list.Add(rankInfo);
                }
                var dataClassExp = dataResponse["class_exp"];
                for ( int i = 0; i < dataClassExp.Count; ++i )
                {
                    var data = dataClassExp[i];
                    ClassCharaExp classCharaExp = new ClassCharaExp();
                    classCharaExp.level = data["level"].ToInt();
                    classCharaExp.necessary_exp = data["necessary_exp"].ToInt();
                    classCharaExp.accumulate_exp = data["accumulate_exp"].ToInt();

                    loadData.class_chara_exp_list.Add( classCharaExp );
                }

                var dataLoadingExclusionCardList = dataResponse["loading_exclusion_card_list"];
                for (int i = 0; i < dataLoadingExclusionCardList.Count; ++i)
                {
                    // Each entry is converted through its string form, so both the number 123 and
                    // the string "123" yield 123.
                    loadData.loading_exclusion_card_list.Add( System.Convert.ToInt32( dataLoadingExclusionCardList[i].ToString() ) );
                }
			}

            // バトル復帰情報を取得
            loadData.battle_recovery_status = dataResponse["battle_recovery_status"].ToInt();
            loadData._roomRecoveryStatus = dataResponse["room_recovery_status"].ToInt();

            // ログインボーナス情報
            loadData._normalLoginBonusData = null;
            // The bonus fields are reset before the optional daily_login_bonus block, so only the
            // sections present in the reply end up set.
            loadData._continuousLoginBonusData = null;
            loadData._specialLoginBonusDataList.Clear();
            if (dataResponse.Keys.Contains("daily_login_bonus"))
            {
                ParseLoginBonusInfo(dataResponse["daily_login_bonus"]);
            }

            var reprintedCardIds = dataResponse["reprinted_base_card_ids"];
            loadData._reprintedBaseCardIds.Clear();
            for (int cnt = 0; cnt < reprintedCardIds.Count; ++cnt)
            {
                loadData._reprintedBaseCardIds.Add(reprintedCardIds[cnt].ToInt());
            }

            // A SpotCardData is always assigned to the DataMgr; when spot_cards is absent it is a
            // freshly constructed instance that was never filled.
            SpotCardData spotCardData = new SpotCardData();
            if (dataResponse.Keys.Contains("spot_cards"))
            {
                spotCardData.SetSpotCardData(dataResponse["spot_cards"]);
            }

            GameMgr.GetIns().GetDataMgr().SpotCardData = spotCardData;

            // カードマスター情報
            CardMasterData = new ResponceCardMasterData( dataResponse );

            // プリリリース(ネット対戦)情報
            if( dataResponse.Keys.Contains( "pre_release_info" ) == true )
            {
                // Prerelease.Create runs only when pre_release_info is present in the reply.
                Prerelease.Create( dataResponse[ "pre_release_info" ] );
            }

            // The server time from data_headers and the local realtimeSinceStartup are captured
            // together, pairing server time with local elapsed time; MasterResetNextTime is then
            // set to DateTime.MinValue.
            Data.User.ConnectTimeForMasterReset = ConvertTime.UnixTimeToDateTime( ResponseData[ "data_headers" ][ "servertime" ].ToInt() );
            Data.User.ConnectSinceStartUp = UnityEngine.Time.realtimeSinceStartup;
            loadData.MasterResetNextTime = DateTime.MinValue;

            return ret;
        }

        /// <summary>
        /// Fills the bonus fields of Data.Load.data, so it relies on Parse having already replaced
        /// that object. A null info returns with nothing changed. normal and total are set only
        /// when their node is non-null and non-empty. Each campaign element becomes a SpecialData
        /// appended to the list.
        /// </summary>
        private void ParseLoginBonusInfo(JsonData info)
        {
            if (info == null)
            {
                return;
            }

            ICollection<string> keys = info.Keys;
            if (keys.Contains("normal"))
            {
                JsonData data = info["normal"];
                if (data != null && data.Count > 0)
                {
                    Data.Load.data._normalLoginBonusData = new Wizard.UI.LoginBonus.NormalData(data);
                }
            }
            if (keys.Contains("total"))
            {
                JsonData data = info["total"];
                if (data != null && data.Count > 0)
                {
                    Data.Load.data._continuousLoginBonusData = new Wizard.UI.LoginBonus.ContinuousData(data);
                }
            }
            if (keys.Contains("campaign"))
            {
                JsonData data = info["campaign"];
                if (data != null)
                {
                    for (int idx = 0; idx < data.Count; ++idx)
                    {
                        Data.Load.data._specialLoginBonusDataList.Add(new Wizard.UI.LoginBonus.SpecialData(data[idx]));
                    }
                }
            }
        }
        #endregion
    }
}
