/*
 * Reads the data needed to restore an open or convention room. Parse checks the base result and
 * then result_reason. Only when result_reason is 0 does it fill the room properties: node URL,
 * IDs, rule, format, turn order, win counts, ownership, opponent or invite data, guild flags and
 * convention info. ParseTwoPick then adds the two-pick state. Parse also writes battle result maps
 * into the shared Data.InitializeRoomBattle. ParseDeckList is a separate public step that depends
 * on what Parse set, so it must be called after Parse.
 */
using Cute;
using LitJson;
using System;
using System.Collections.Generic;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard
{
	public class OpenRoomBattleGetRecoveryParamTask : BaseTask
	{
		public OpenRoomBattleGetRecoveryParamTask()
		{
			type = ApiType.Type.OpenRoomGetRecoverParam;
		}

        public string NodeURL
        {
            get;
            private set;
        }
		/// <summary>
		/// result_reason values: only OK lets the room be recovered.
		/// </summary>
		public static class ResultReasonType
		{
			public const int OK = 0;
		}
		/// <summary>
		/// Stays 0 after a failed base parse. Any nonzero value makes Parse return success with
		/// every other property left at its default.
		/// </summary>
		public int ResultReason
        {
            get;
            private set;
        }
        public string RoomID
        {
            get;
            private set;
        }
        public string DisplayRoomID
        {
            get;
            private set;
        }
        /// <summary>
        /// Derived from room_type through RoomConnectController.ServerRuleToRoomRule; ParseTwoPick
        /// uses it to decide whether to read two-pick data.
        /// </summary>
        public RoomConnectController.eRule Rule
        {
            get;
            private set;
        }
        public Format Format
        {
            get;
            private set;
        }
        public bool IsOwner
        {
            get;
            private set;
        }
        /// <summary>
        /// Cast straight from the turn_select integer, so a number with no named member is stored
        /// as it is.
        /// </summary>
        public RoomConnectController.FirstTurn FirstTurn
        {
            get;
            private set;
        }
        public int OwnerWin
        {
            get;
            private set;
        }
        public int GuestWin
        {
            get;
            private set;
        }
        public bool IsEnableGuildInviteButton
        {
            get;
            private set;
        }
        public bool IsEnableOpponentInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// Set only when oppo_info is not null; IsEnableOpponentInfo turns true at the same time.
        /// </summary>
        public PlayerData OpponentInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// Filled only when oppo_info is null and invite_info is present, so a single parse fills
        /// at most one of OpponentInfo and InviteData.
        /// </summary>
        public PlayerData InviteData
        {
            get;
            private set;
        }
        public bool OpponentIsFriend
        {
            get;
            private set;
        }
        public bool OpponentIsSameGuildMember
        {
            get;
            private set;
        }
        public bool OpponentIsJoinGuild
        {
            get;
            private set;
        }
        public bool OwnIsJoingGuild
        {
            get;
            private set;
        }
        public ConventionInfo ConventionInfo
        {
            get;
            private set;
        }
        public int SkipSeqNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled only by ParseDeckList, not by Parse; it stays null until ParseDeckList finds a
        /// non-empty selfDeck.
        /// </summary>
        public System.Collections.Generic.List<DeckData> SelfDeckList
        {
            get;
            private set;
        }
        /// <summary>
        /// Built only by ParseDeckList. Each entry holds just a class, sleeve and leader skin, with
        /// no cards.
        /// </summary>
        public System.Collections.Generic.List<DeckData> OpponentDeckList
        {
            get;
            private set;
        }
        /// <summary>
        /// True only when oppo_info is present and is_rematch equals 1.
        /// </summary>
        public bool IsOwnerSelectRematch
        {
            get;
            private set;
        }

        #region Two Pick & Two Pick draft

        /// <summary>
        /// The properties in this region are filled only by ParseTwoPick and only under a two-pick
        /// rule; any whose key is missing stay unset.
        /// </summary>
        public CandidateClass CandidateClass
        {
            get;
            private set;
        }

        public CandidateCardInfo CandidateCardInfo
        {
            get;
            private set;
        }

        public Deck TwoPickSelectedDeck
        {
            get;
            private set;
        }

        public bool IsTwoPickFinishBattle
        {
            get;
            private set;
        }

        public int OpponentCardCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Keeps self_deck_info only when that deck has at least one card.
        /// </summary>
        public Deck TwoPickDraftEnemyChoiceDeck
        {
            get;
            private set;
        }

        #endregion Two Pick & Two Pick draft

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ApiResponse.SUCCESS)
            {
                return result;
            }

            // Callers need to check ResultReason as well as the return code, because a nonzero
            // reason still returns SUCCESS.
            this.ResultReason = ResponseData["data"]["result_reason"].ToInt();
            if (this.ResultReason != 0)
            {
                // 不會再繼續Parse了
                return result;
            }

            var data = ResponseData["data"];

            this.NodeURL = data["node_server_url"].ToString();
            this.RoomID = data["room_id"].ToString();
            this.DisplayRoomID = data["display_room_id"].ToString();
            int roomType = data["room_type"].ToInt();

            // Format is set here before anything uses it; ParseDeckList later builds each DeckData
            // with it.
            Format = Data.ParseApiFormat(data["deck_format"].ToInt());


            this.Rule = RoomConnectController.ServerRuleToRoomRule(roomType);
            this.SkipSeqNumber = data["seq"].ToInt();
            this.FirstTurn = (RoomConnectController.FirstTurn) (data["turn_select"].ToInt());

            this.OwnerWin = data["owner_win"].ToInt();
            this.GuestWin = data["guest_win"].ToInt();

            this.IsEnableGuildInviteButton = data["is_invitation_user"].ToBoolean();
            if (data.Keys.Contains("tournament"))
            {
                this.ConventionInfo = new ConventionInfo(data["tournament"]);
            }

            int ownerViewerId = data["ownerId"].ToInt();
            // The player is the owner when ownerId equals the local viewer ID.
            IsOwner = ownerViewerId == PlayerStaticData.UserViewerID;

            // oppo_info is read without checking for the key, and a null value there means no
            // opponent. An opponent takes priority over invite_info.
            if(data["oppo_info"] != null)
            {
                IsEnableOpponentInfo = true;
                this.OpponentInfo = new PlayerData(data["oppo_info"]);
                if (data.Keys.Contains("battle_result"))
                {
                    var battleResult = data["battle_result"];
                    // Both maps go into the shared Data.InitializeRoomBattle. The own results are
                    // built with the opponent's viewer ID and the opponent's results with the
                    // local one. The opponent's ViewerId is 0 if oppo_info had no oppoId.
                    Data.InitializeRoomBattle.MyResultMap = OpenRoomInitilizeRoomBattle.GetResultMapRoomRecovery(battleResult, "my_battle_result", OpponentInfo.ViewerId);
                    Data.InitializeRoomBattle.OppoResultMap = OpenRoomInitilizeRoomBattle.GetResultMapRoomRecovery(battleResult, "opponent_battle_result", PlayerStaticData.UserViewerID);

                }
                if(data.Keys.Contains("is_rematch"))
                {
                    IsOwnerSelectRematch = data["is_rematch"].ToInt() == 1;
                }
            }
            else if(data.Keys.Contains("invite_info"))
            {
                this.InviteData = new PlayerData(data["invite_info"]);
            }

            // is_friend is read even when there is no opponent.
            this.OpponentIsFriend = data["is_friend"].ToInt() == 1;
            bool isGuildMember;
            bool isJoinedGuild;
            bool isJoinGuild;
            // The outputs map this way: isJoinedGuild goes to OpponentIsJoinGuild, isGuildMember
            // to OpponentIsSameGuildMember, and isJoinGuild to OwnIsJoingGuild.
            BaseRoomBattleEnterRoomTask.GetGuildResponse(ResponseData, out isGuildMember, out isJoinedGuild, out isJoinGuild);
            OpponentIsJoinGuild = isJoinedGuild;
            OpponentIsSameGuildMember = isGuildMember;
            OwnIsJoingGuild = isJoinGuild;

            // This runs last because ParseTwoPick reads the Rule set above.
            ParseTwoPick();

            return result;
        }

        /// <summary>
        /// Returns at once for non-two-pick rules. Otherwise it copies each optional key that is
        /// present and leaves the properties for missing keys unchanged.
        /// </summary>
        private void ParseTwoPick()
        {
            var data = ResponseData["data"];

            if(false == RoomConnectController.IsTwoPickRule(Rule))
            {
                return;
            }

            if (data.Keys.Contains("class_info"))
            {
                this.CandidateClass = new CandidateClass(data["class_info"]);
            }

            if (data.Keys.Contains("candidate_card_list"))
            {
                this.CandidateCardInfo = new CandidateCardInfo(data["candidate_card_list"]);
            }

            if (data.Keys.Contains("deck_info"))
            {
                this.TwoPickSelectedDeck = new Deck(data["deck_info"]);
            }

            if (data.Keys.Contains("used_deck"))
            {
                this.IsTwoPickFinishBattle = data["used_deck"].ToInt() == 1;
            }

            if (data.Keys.Contains("opponent_card_count"))
            {
                this.OpponentCardCount = data["opponent_card_count"].ToInt();
            }
            if(data.Keys.Contains("self_deck_info"))
            {
                var selfDeckInfo = new Deck(data["self_deck_info"]);
                if(0 < selfDeckInfo.cardIds.Length)
                {
                    this.TwoPickDraftEnemyChoiceDeck = selfDeckInfo;
                }
            }
        }

        /// <summary>
        /// Call this only after Parse has succeeded with ResultReason 0, because it needs Format
        /// and ResponseData. Without a selfDeck key it returns before reaching the opponent list,
        /// so OpponentDeckList is only built together with SelfDeckList.
        /// </summary>
        public void ParseDeckList()
        {
            var data = ResponseData["data"];
            if(false == data.Keys.Contains("selfDeck"))
            {
                return;
            }
            var selfDeck = data["selfDeck"];
            if (selfDeck != null && selfDeck.Count > 0)
            {
                SelfDeckList = new System.Collections.Generic.List<DeckData>();

                // Maps deck ID to DeckData using deck_info.user_deck; if an ID repeats, the later
                // entry wins.
                var deckIdMap = new Dictionary<int, DeckData>();
                var userDeck = data["deck_info"]["user_deck"];
                for (int i = 0; i < userDeck.Count; ++i)
                {
                    DeckData deckData = new DeckData(this.Format, false);
                    deckData.Initialize(userDeck[i]);
                    deckIdMap[deckData.GetDeckID()] = deckData;
                }

                for (int i = 0; i < selfDeck.Count; ++i)
                {
                    // Entries are looked up by the keys deck1, deck2 and so on, up to the count; a
                    // count of 2 reads deck1 and deck2. A deck_no that is not in deckIdMap throws
                    // KeyNotFoundException.
                    var key = "deck" + (i + 1).ToString();
                    JsonData user = selfDeck[key];
                    var deckId = user["deck_no"].ToInt();
                    var deckData = deckIdMap[deckId];

                    SelfDeckList.Add(deckData);
                }
            }

            if (data.Keys.Contains("oppoDeckList"))
            {
                var oppoDeckList = data["oppoDeckList"];
                if (oppoDeckList != null && oppoDeckList.Count > 0)
                {
                    OpponentDeckList = new System.Collections.Generic.List<DeckData>();
                    for (int i = 0; i < oppoDeckList.Count; ++i)
                    {
                        var key = "deck" + (i + 1).ToString();
                        JsonData user = oppoDeckList[key];
                        var classId = user["class_id"].ToInt();
                        var sleeveId = user["sleeve_id"].ToLong();
                        var leaderSkinId = user["leader_skin_id"].ToInt();

                        // Only class, sleeve and leader skin are set; the opponent's cards are not
                        // included.
                        DeckData deckData = new DeckData(this.Format, false);
                        deckData.SetDeckSleeveID(sleeveId);
                        deckData.SetDeckClassID(classId);
                        deckData.SetSkinId(leaderSkinId);

                        OpponentDeckList.Add(deckData);
                    }
                }
            }
        }

        /// <summary>
        /// Player snapshot built from oppo_info or invite_info. ViewerId is set only when oppoId is
        /// present and is 0 otherwise; every other key is read without a check.
        /// </summary>
        public class PlayerData
        {
            public PlayerData(JsonData data)
            {
                this.Name = data["userName"].ToString();
                this.Rank = data["rank"].ToInt();
                this.HighFormatRank = data["max_rank"].ToInt();
                this.EmblemId = data["emblemId"].ToLong();
                this.DegreeId = data["degreeId"].ToInt();
                this.CountryCode = data["country_code"].ToString();
                if(data.Keys.Contains("oppoId"))
                {
                    this.ViewerId = data["oppoId"].ToInt();
                }
                IsOfficialUser = data["isOfficial"].ToBoolean();
                this.BattlePoint = data["battlePoint"].ToInt();
            }
            public int ViewerId
            {
                get;
                private set;
            }
            public string Name
            {
                get;
                private set;
            }
            public int Rank
            {
                get;
                private set;
            }
            public long EmblemId
            {
                get;
                private set;
            }
            public int DegreeId
            {
                get;
                private set;
            }
            public string CountryCode
            {
                get;
                private set;
            }
            public int HighFormatRank
            {
                get;
                private set;
            }
            public int BattlePoint
            {
                get;
                private set;
            }
            public bool IsOfficialUser
            {
                get;
                private set;
            }
        }
	}

}
