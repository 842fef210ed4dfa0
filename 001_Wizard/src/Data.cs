/*
 * Keeps the game's shared state in static fields: master data, system text, the current deck
 * format and the last answer of each server API. The static constructor calls Initialize before
 * any field is first read, and Initialize may be called again later to reset everything. Most
 * fields get a fresh object, so readers can use them without a null check; TwoPickInfo,
 * TwoPickEntry, BattleRecoveryInfo, ReplayBattleInfo, PracticeDataMgr, ItemAcquireHistoryInfo and
 * RankingPeriodList are set to null instead. FormatConvertApi and ParseApiFormat map between
 * Format and the server's format numbers.
 */
using Cute;
using DeckBuilder;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;
using Wizard.Scripts.Network.Data.TaskData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;
using Wizard.Scripts.Network.Data.TaskData.TotalBpReward;

namespace Wizard
{
	/// <summary>
	/// ゲームデータ置き場
	/// Holds the master data, the system text and the last answer of each server API, where the
	/// tasks write them and the screens read them. Initialize puts every holder back to its empty
	/// state.
	/// </summary>
	public static class Data
	{
		/// <summary>
		/// ルームの送受信URI
		/// </summary>
		public enum EMIT_URI_ROOM
		{
			/// <summary>
			/// The only room send and receive URI this enum names.
			/// </summary>
			DeckEntry,
		}

		public static SystemText SystemText;
		public static Master Master;
		/// <summary>
		/// Reset to Rotation by Initialize.
		/// </summary>
		public static Format CurrentFormat;

		public static User User;
		public static Load Load;
		public static UserTutorial UserTutorial;
		public static MyPage MyPage;
		public static StoryInfo StoryInfo;
		public static StorySection StorySection;
		public static StoryFinish StoryFinish;
		public static ArenaData ArenaData;
		public static TwoPickInfo TwoPickInfo;
		/// <summary>
		/// Written with its full namespace because a using directive does not bring in nested
		/// namespaces, and only the Arena namespace is imported.
		/// </summary>
		public static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Entry TwoPickEntry;
		public static Finish ArenaBattleFinish;
		public static ColosseumBattleFinish ColosseumBattleFinish;
		public static RoomTwoPickInfo RoomTwoPickInfo;
		public static RoomTwoPickBeforeBattleInfo RoomTwoPickBeforeBattleInfo;
		public static BattleRecoveryInfo BattleRecoveryInfo;
		public static ReplayDetailInfo ReplayBattleInfo;
		public static ReplayInfo ReplayInfo;
		public static DoMatchingData DoMatchingDetail;
		public static RankMatchFinish RankMatchFinish;
		public static FreeMatchFinish FreeMatchFinish;
		public static RoomMatchFinish RoomMatchFinish;
		public static PracticeFinish PracticeFinish;
		public static PracticeDataMgr PracticeDataMgr;
		public static InitializeRoomBattle InitializeRoomBattle;
		public static RoomBattleMatching RoomBattleMatching;
		public static InviteFriendBattle InviteFriendBattle;
		public static FriendInfo FriendInfo;
		public static SendFriendApplyInfo SendFriendApplyInfo;
		public static ReceiveFriendApplyInfo ReceiveFriendApplyInfo;
		public static SearchUserInfo SearchUserInfo;
		public static PlayedTogetherInfo PlayedTogetherInfo;
		public static MissionInfo MissionInfo;
		public static MailTop MailTop;
		public static ReadMail ReadMail;
		public static PackInfo PackInfo;
		public static PackOpen PackOpen;
		public static ItemPurchaseInfo ItemPurchaseInfo;
		public static ItemAcquireHistoryInfo ItemAcquireHistoryInfo;
		public static SleevePurchaseInfo SleevePurchaseInfo;
		public static BuildDeckPurchaseInfo BuildDeckPurchaseInfo;
		public static EmptyDeckInfo EmptyDeckInfo;
		public static GenerateDeckCode GenerateDeckCode;
		public static GetDeckDataFromCode DeckDataFromDeckCode;
		public static VoteData VoteInfo;
		public static PeriodInfo TotalBpPeriodInfo;
		public static RewardInfo TotalBpRewardInfo;
		public static RankingPeriodList RankingPeriodList;
		/// <summary>
		/// Initialize gives this and RankingRankMatchClassInfo two Ranking objects each, so indexes
		/// 0 and 1 are filled right after a reset.
		/// </summary>
		public static Ranking[] RankingMasterInfo;
		public static Ranking[] RankingRankMatchClassInfo;
		public static Ranking RankingTwoPickInfo;
		public static Ranking RankingSealedInfo;
		/// <summary>
		/// Also two entries after Initialize, each a new MyMasterPointHistories.
		/// </summary>
		public static MyMasterPointHistories[] RankingMasterMyHistories;

		/// <summary>
		/// Runs once, before the first use of any static member, so the fields are filled before
		/// any screen reads them.
		/// </summary>
		static Data()
		{
			Initialize();
		}

		public static void Initialize()
		{
			SystemText = new SystemText();
			Master = new Master();
			// Every reset starts from Rotation, whatever format was in use before.
			CurrentFormat = Format.Rotation;

			User = new User();
			Load = new Load();
			UserTutorial = new UserTutorial();
			MyPage = new MyPage();
			StoryInfo = new StoryInfo();
			StorySection = new StorySection();
			StoryFinish = new StoryFinish();
			ArenaData = new ArenaData();
			// Left null rather than an empty object, so readers must test for null until an answer
			// fills it.
			TwoPickInfo = null;
			TwoPickEntry = null;
			ArenaBattleFinish = new Finish();
			ColosseumBattleFinish = new ColosseumBattleFinish();
			RoomTwoPickInfo = new RoomTwoPickInfo();
			RoomTwoPickBeforeBattleInfo = new RoomTwoPickBeforeBattleInfo();
			// Null until a battle to recover is known; ReplayBattleInfo below starts null as well.
			BattleRecoveryInfo = null;
			ReplayBattleInfo = null;
			ReplayInfo = new ReplayInfo();
			DoMatchingDetail = new DoMatchingData();
			RankMatchFinish = new RankMatchFinish();
			FreeMatchFinish = new FreeMatchFinish();
			RoomMatchFinish = new RoomMatchFinish();
			PracticeFinish = new PracticeFinish();
			// Null after a reset, unlike the other finish and battle holders around it.
			PracticeDataMgr = null;
			InitializeRoomBattle = new InitializeRoomBattle();
			RoomBattleMatching = new RoomBattleMatching();
			InviteFriendBattle = new InviteFriendBattle();
			FriendInfo = new FriendInfo();
			SendFriendApplyInfo = new SendFriendApplyInfo();
			ReceiveFriendApplyInfo = new ReceiveFriendApplyInfo();
			SearchUserInfo = new SearchUserInfo();
			PlayedTogetherInfo = new PlayedTogetherInfo();
			MissionInfo = new MissionInfo();
			MailTop = new MailTop();
			ReadMail = new ReadMail();
			PackInfo = new PackInfo();
			PackOpen = new PackOpen();
			ItemPurchaseInfo = new ItemPurchaseInfo();
			// Starts null, while ItemPurchaseInfo beside it gets an object.
			ItemAcquireHistoryInfo = null;
			SleevePurchaseInfo = new SleevePurchaseInfo();
			BuildDeckPurchaseInfo = new BuildDeckPurchaseInfo();
			EmptyDeckInfo = new EmptyDeckInfo();
			GenerateDeckCode = new GenerateDeckCode();
			DeckDataFromDeckCode = new GetDeckDataFromCode();
			VoteInfo = new VoteData();
			TotalBpPeriodInfo = new PeriodInfo();
			TotalBpRewardInfo = new RewardInfo();
			// Null until a period list is loaded, while the ranking holders below get objects.
			RankingPeriodList = null;
			RankingMasterInfo = new Ranking[] { new Ranking(), new Ranking() };
			RankingRankMatchClassInfo = new Ranking[] { new Ranking(), new Ranking() };
			RankingTwoPickInfo = new Ranking();
			RankingSealedInfo = new Ranking();
			RankingMasterMyHistories = new MyMasterPointHistories[] { new MyMasterPointHistories(), new MyMasterPointHistories() };
		}

		/// <summary>
		/// フォーマットをAPIのデッキフォーマット番号にする
		/// Rotation is 1, Unlimited 2 and PreRotation 3, as the server keys user_rank and its deck
		/// lists; any other format is 0.
		/// </summary>
		public static int FormatConvertApi(Format format)
		{
			// Example: FormatConvertApi(Format.Unlimited) returns 2, and ParseApiFormat(2) gives
			// Unlimited back.
			switch (format)
			{
				case Format.Rotation:
					return 1;
				case Format.Unlimited:
					return 2;
				case Format.PreRotation:
					return 3;
				default:
					// Format.None and any format not listed above map to 0.
					return 0;
			}
		}

		/// <summary>
		/// APIのデッキフォーマット番号をフォーマットにする (FormatConvertApi の逆)
		/// </summary>
		public static Format ParseApiFormat(int apiFormat)
		{
			// Maps back the numbers FormatConvertApi gives, so 1, 2 and 3 make the round trip.
			switch (apiFormat)
			{
				case 1:
					return Format.Rotation;
				case 2:
					return Format.Unlimited;
				case 3:
					return Format.PreRotation;
				default:
					// Zero and every other number give Format.None, so a format that converted to
					// 0 comes back as None.
					return Format.None;
			}
		}
	}
}
