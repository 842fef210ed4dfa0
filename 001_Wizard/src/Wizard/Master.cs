/*
 * Reads every master table synchronously through ReadCsv and keeps them in lists, dictionaries and
 * the sleeve, emblem and degree managers. Refresh first calls Clear, then reads the tables in a
 * fixed order. The managers must exist before the load-data ids are marked on them. Countries need
 * their text table, and the AI file-name lists must be read before an AI deck can be looked up by
 * id. Per-category text tables are read lazily and cached until the next Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// マスターデータ
	/// The game's master tables, read from the CSV files under data/master/ beside the program
	/// (first line a header, one row a line; Cute.Utility.ConvertCSV splits them). A table whose
	/// file is not there stays empty. Refresh reads them all and then the AI files of the battle
	/// to resume; isMasterDataLoaded tells when it is done. SleeveMgr, EmblemMgr and DegreeMgr stay
	/// null until the first Refresh, which marks the ids that the load kept for them
	/// (acquired_sleeve_list, acquired_emblem_list, acquired_degree_list) as owned. The texts of the master rows are read from
	/// data/master/text_*.csv (id, text); an id with no text is given back as it is.
	/// </summary>
	public class Master
	{
		/// <summary>
		/// CSVの1行から作るマスター行
		/// </summary>
		public interface ReadFromCsv
		{
			/// <summary>
			/// Rows that are built by an instance method instead of a constructor implement this;
			/// BattleInformation is read this way in Refresh.
			/// </summary>
			void ReadCsvColumns(string[] columns);
		}

		/// <summary>
		/// AI deck names are prefixed with this and then resolved by ReadCsv under the master
		/// directory.
		/// </summary>
		private const string AI_FOLDER = "ai/";

		public bool isMasterDataLoaded { get; private set; }

		public List<ClassCharacterMasterData> ClassCharacterList { get; private set; }
		/// <summary>
		/// Keyed by the first CSV column, then by emotion type; a later row for the same pair
		/// overwrites the earlier one.
		/// </summary>
		public Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, Emotion>> _emotionDic { get; private set; }
		public List<Item> ItemList { get; private set; }
		public CardSetNameMgr CardSetNameMgr { get; private set; }
		public Dictionary<string, string> BattleKeyWordDic { get; private set; }
		public Dictionary<string, string> BattleKeyWordTitleDic { get; private set; }
		public CardFilterKeyWordMaster CardFilterKeyWord { get; private set; }
		public List<string> CardDetailVoiceIgnoreList { get; private set; }
		public List<BattleInformation> BattleInfo { get; private set; }
		public SleeveMgr SleeveMgr { get; private set; }
		public Dictionary<int, SleeveSeries> SleeveSeriesIdDic { get; private set; }
		public Dictionary<int, LeaderSkinSeries> LeaderSkinSeriesIdDic { get; private set; }
		public EmblemMgr EmblemMgr { get; private set; }
		public Dictionary<int, EmblemCategory> EmblemCategoryIdDic { get; private set; }
		public DegreeMgr DegreeMgr { get; private set; }
		public Dictionary<int, DegreeCategory> DegreeCategoryIdDic { get; private set; }
		public List<Country> CountryList { get; private set; }
		public Dictionary<int, BuildDeckSeries> BuildDeckSeriesIdDic { get; private set; }
		public Dictionary<int, List<BuildDeckCard>> BuildDeckCardListDic { get; private set; }
		public Dictionary<int, List<TutorialData>> TutorialDictionary { get; private set; }
		public List<TutorialAreaSelect> TutorialAreaSelectList { get; private set; }
		public List<GiftTransition> GiftTransitionList { get; private set; }
		public StoryAISettingDataSet StoryAISettingList { get; private set; }
		public PracticeAISettingDataSet PracticeAISettingList { get; private set; }
		public AIDeckFileNameList AIDeckFileNameList { get; private set; }
		public AIStyleFileNameList AIStyleFileNameList { get; private set; }
		public AIEmoteFileNameList AIEmoteFileNameList { get; private set; }

		/// <summary>
		/// 追加ダウンロードするUIファイル・チュートリアルで重複するファイルの一覧
		/// </summary>
		public List<string> UiDownloadAdditionFileInfoList { get; private set; }
		public List<string> TutorialDuplicateFileInfoList { get; private set; }

		/// <summary>
		/// Cache of text tables keyed by category, filled on first use by GetTextTable and emptied
		/// by Clear, so Refresh rereads the text files.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, string>> _textTables = new Dictionary<string, Dictionary<string, string>>();

		public Master()
		{
			// Every collection is non-null from construction, while the sleeve, emblem and degree
			// managers stay null until Refresh.
			Clear();
		}

		/// <summary>
		/// マスターのファイルの場所
		/// </summary>
		public static string MasterDirectory
		{
			get { return Path.Combine(AppContext.BaseDirectory, "data", "master"); }
		}

		private void Clear()
		{
			ClassCharacterList = new List<ClassCharacterMasterData>();
			_emotionDic = new Dictionary<string, Dictionary<ClassCharaPrm.EmotionType, Emotion>>();
			ItemList = new List<Item>();
			CardSetNameMgr = new CardSetNameMgr();
			BattleKeyWordDic = new Dictionary<string, string>();
			BattleKeyWordTitleDic = new Dictionary<string, string>();
			CardFilterKeyWord = new CardFilterKeyWordMaster();
			CardDetailVoiceIgnoreList = new List<string>();
			BattleInfo = new List<BattleInformation>();
			SleeveSeriesIdDic = new Dictionary<int, SleeveSeries>();
			LeaderSkinSeriesIdDic = new Dictionary<int, LeaderSkinSeries>();
			EmblemCategoryIdDic = new Dictionary<int, EmblemCategory>();
			DegreeCategoryIdDic = new Dictionary<int, DegreeCategory>();
			CountryList = new List<Country>();
			BuildDeckSeriesIdDic = new Dictionary<int, BuildDeckSeries>();
			BuildDeckCardListDic = new Dictionary<int, List<BuildDeckCard>>();
			TutorialDictionary = new Dictionary<int, List<TutorialData>>();
			TutorialAreaSelectList = new List<TutorialAreaSelect>();
			GiftTransitionList = new List<GiftTransition>();
			StoryAISettingList = new StoryAISettingDataSet();
			PracticeAISettingList = new PracticeAISettingDataSet();
			AIDeckFileNameList = new AIDeckFileNameList(new ArrayList());
			AIStyleFileNameList = new AIStyleFileNameList(new ArrayList());
			AIEmoteFileNameList = new AIEmoteFileNameList(new ArrayList());
			UiDownloadAdditionFileInfoList = new List<string>();
			TutorialDuplicateFileInfoList = new List<string>();
			// Dropping the cache forces later text lookups to reread their files after a refresh.
			_textTables.Clear();
		}

		/// <summary>
		/// CSVの行 (string[]) を読む. Empty when the file is not there.
		/// </summary>
		public static List<string[]> ReadCsv(string name)
		{
			var rows = new List<string[]>();
			string path = Path.Combine(MasterDirectory, name + ".csv");
			if (!File.Exists(path))
			{
				return rows;
			}
			foreach (ArrayList record in Cute.Utility.ConvertCSV(File.ReadAllText(path), true))
			{
				rows.Add((string[])record.ToArray(typeof(string)));
			}
			return rows;
		}

		private static ArrayList ReadCsvData(string name)
		{
			string path = Path.Combine(MasterDirectory, name + ".csv");
			// Keeps the raw ArrayList records for consumers that take the rows as they are, such
			// as the keyword filter and AI file-name lists.
			return File.Exists(path) ? Cute.Utility.ConvertCSV(File.ReadAllText(path), true) : new ArrayList();
		}

		/// <summary>
		/// マスターを全部読み直す. The AI files of a battle to resume (info) are read after the
		/// tables; isMasterDataLoaded becomes true once all is read.
		/// </summary>
		public void Refresh(AICsvLoadingInfo info)
		{
			// Cleared before any reading, so an exception part-way leaves the flag false.
			isMasterDataLoaded = false;
			Clear();

			foreach (var columns in ReadCsv("class_character"))
			{
				ClassCharacterList.Add(new ClassCharacterMasterData(columns));
			}
			foreach (var columns in ReadCsv("emotion"))
			{
				Dictionary<ClassCharaPrm.EmotionType, Emotion> emotions;
				// Rows sharing their first column end up in one inner dictionary, one entry per
				// emotion type.
				if (!_emotionDic.TryGetValue(columns[0], out emotions))
				{
					emotions = new Dictionary<ClassCharaPrm.EmotionType, Emotion>();
					_emotionDic.Add(columns[0], emotions);
				}
				// An emotion name that is not an enum member makes Enum.Parse throw, which ends
				// Refresh with isMasterDataLoaded still false.
				var type = (ClassCharaPrm.EmotionType)Enum.Parse(typeof(ClassCharaPrm.EmotionType), columns[1]);
				emotions[type] = new Emotion(type, columns[2]);
			}
			foreach (var columns in ReadCsv("item"))
			{
				ItemList.Add(new Item(columns));
			}
			foreach (var columns in ReadCsv("card_set_name"))
			{
				// The flag is true only when a fourth column exists and is exactly "1"; a
				// three-column row gives false.
				CardSetNameMgr.Add(new CardSetName(columns[0], columns[1], columns[2]), columns.Length > 3 && columns[3] == "1");
			}
			foreach (var columns in ReadCsv("battle_keyword"))
			{
				// Both dictionaries share the first column as key, and a repeated key keeps its
				// last row.
				BattleKeyWordTitleDic[columns[0]] = columns[1];
				BattleKeyWordDic[columns[0]] = columns[2];
			}
			foreach (ArrayList line in ReadCsvData("card_filter_keyword"))
			{
				CardFilterKeyWord.Add(line);
			}
			foreach (var columns in ReadCsv("card_detail_voice_ignore"))
			{
				CardDetailVoiceIgnoreList.Add(columns[0]);
			}
			foreach (var columns in ReadCsv("battle_information"))
			{
				var information = new BattleInformation();
				information.ReadCsvColumns(columns);
				BattleInfo.Add(information);
			}
			// A fresh manager on each Refresh; it must be filled before the acquired ids are
			// marked on it below.
			SleeveMgr = new SleeveMgr();
			foreach (var columns in ReadCsv("sleeve"))
			{
				SleeveMgr.Add(new Sleeve(columns));
			}
			foreach (var columns in ReadCsv("sleeve_series"))
			{
				var series = new SleeveSeries(columns);
				SleeveSeriesIdDic[series.Id] = series;
			}
			foreach (var columns in ReadCsv("leader_skin_series"))
			{
				var series = new LeaderSkinSeries(columns);
				LeaderSkinSeriesIdDic[series.Id] = series;
			}
			EmblemMgr = new EmblemMgr();
			foreach (var columns in ReadCsv("emblem"))
			{
				EmblemMgr.Add(new Emblem(columns));
			}
			foreach (var columns in ReadCsv("emblem_category"))
			{
				var category = new EmblemCategory(columns);
				EmblemCategoryIdDic[category.Id] = category;
			}
			DegreeMgr = new DegreeMgr();
			foreach (var columns in ReadCsv("degree"))
			{
				DegreeMgr.Add(new Degree(columns));
			}
			foreach (var columns in ReadCsv("degree_category"))
			{
				var category = new DegreeCategory(columns);
				DegreeCategoryIdDic[category.Id] = category;
			}
			// ロード時に取っておいた獲得エンブレム・称号・スリーブ (マスターを読む前のロードの分)
			var loadData = Data.Load.data;
			// With no load data yet, nothing is marked as acquired.
			if (loadData != null)
			{
				loadData.acquired_emblem_list.ForEach(id => { EmblemMgr.Acquired(id); EmblemMgr.UnsetNew(id); });
				loadData.acquired_degree_list.ForEach(id => { DegreeMgr.Acquired(id); DegreeMgr.UnsetNew(id); });
				loadData.acquired_sleeve_list.ForEach(id => { SleeveMgr.Acquired(id); SleeveMgr.UnsetNew(id); });
			}
			// The country text table is read once and passed to every Country row.
			var countryText = GetTextTable("country");
			foreach (var columns in ReadCsv("country"))
			{
				CountryList.Add(new Country(columns, countryText));
			}
			foreach (var columns in ReadCsv("build_deck_series"))
			{
				var series = new BuildDeckSeries(columns);
				BuildDeckSeriesIdDic[series.Id] = series;
			}
			foreach (var columns in ReadCsv("build_deck_card"))
			{
				var card = new BuildDeckCard(columns);
				List<BuildDeckCard> cards;
				// Cards are grouped by _id, keeping file order within each group.
				if (!BuildDeckCardListDic.TryGetValue(card._id, out cards))
				{
					cards = new List<BuildDeckCard>();
					BuildDeckCardListDic.Add(card._id, cards);
				}
				cards.Add(card);
			}
			foreach (var columns in ReadCsv("tutorial"))
			{
				var data = new TutorialData(columns);
				List<TutorialData> popups;
				// Tutorial rows are grouped by tutorial_id, in file order.
				if (!TutorialDictionary.TryGetValue(data.tutorial_id, out popups))
				{
					popups = new List<TutorialData>();
					TutorialDictionary.Add(data.tutorial_id, popups);
				}
				popups.Add(data);
			}
			foreach (var columns in ReadCsv("tutorial_area_select"))
			{
				TutorialAreaSelectList.Add(new TutorialAreaSelect(columns));
			}
			foreach (var columns in ReadCsv("gift_transition"))
			{
				GiftTransitionList.Add(new GiftTransition(columns));
			}
			foreach (var columns in ReadCsv("story_ai_setting"))
			{
				StoryAISettingList.AddData(new StoryAISettingData(columns));
			}
			foreach (var columns in ReadCsv("practice_ai_setting"))
			{
				PracticeAISettingList.AddData(new PracticeAISettingData(columns));
			}
			// These replace the empty lists set by Clear; a missing file gives an empty list.
			AIDeckFileNameList = new AIDeckFileNameList(ReadCsvData("ai_deck_file_name"));
			AIStyleFileNameList = new AIStyleFileNameList(ReadCsvData("ai_style_file_name"));
			AIEmoteFileNameList = new AIEmoteFileNameList(ReadCsvData("ai_emote_file_name"));

			// A null info means there is no battle to resume. The file-name lists above are
			// already read, because LoadAICsv needs them.
			if (info != null)
			{
				LoadAICsv(info, null);
			}
			isMasterDataLoaded = true;
		}

		/// <summary>
		/// AIのデッキファイル (ai/ の下、1行がAIカードデータ: ReadAICardData) を読んでAIデータに入れる
		/// </summary>
		public void LoadAICsv(AICsvLoadingInfo info, Action onLoaded)
		{
			// The deck id is mapped to a file name through the list read in Refresh, then prefixed
			// with the AI folder.
			string fileName = AI_FOLDER + AIDeckFileNameList.GetFileName(info.DeckId);
			var library = GameMgr.GetIns().GetDataMgr().m_AIDataLibrary;
			// A deck already registered under this file name is not read again, but onLoaded is
			// still called.
			if (library.SearchDeckData(fileName) == null)
			{
				var deckData = new AIDeckData();
				// A missing file still registers an empty deck, so later calls do not retry it.
				foreach (var columns in ReadCsv(fileName))
				{
					deckData.RegisterCardData(ReadAICardData(columns));
				}
				library.RegisterDeckData(fileName, deckData);
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// AIのカードデータ1行 (カードID, 以降 タグ種別・引数・条件 の組の繰り返し)
		/// </summary>
		private static AICardDataAsset ReadAICardData(string[] columns)
		{
			var asset = new AICardDataAsset();
			asset.CardID = int.Parse(columns[0]);
			// The loop takes whole groups of three after the id. With 7 columns, tags start at 1
			// and 4, giving two tags. With 6 columns, only the group at 1 fits, and columns 4 and
			// 5 are ignored.
			for (int i = 1; i + 2 < columns.Length; i += 3)
			{
				var tag = new AIPlayTagAsset();
				tag.Type = columns[i];
				tag.Arg = columns[i + 1];
				tag.Condition = columns[i + 2];
				asset.Tags.Add(tag);
			}
			return asset;
		}

		public void LoadAICsvList(List<AICsvLoadingInfo> infoList, Action onLoaded)
		{
			// Each deck loads synchronously, and the callback runs once after all of them.
			foreach (var info in infoList)
			{
				LoadAICsv(info, null);
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// 追加ダウンロードするUIファイルの一覧 (リソースのCSV、1行1ファイル)
		/// </summary>
		public void CreateUiDownloadAdditionFileInfoList(string resourcePath)
		{
			UiDownloadAdditionFileInfoList = ReadFileInfoList(resourcePath);
		}

		public void CreateTutorialDuplicateFileInfoList(string resourcePath)
		{
			TutorialDuplicateFileInfoList = ReadFileInfoList(resourcePath);
		}

		private static List<string> ReadFileInfoList(string resourcePath)
		{
			var list = new List<string>();
			// A resource that is missing or is not a TextAsset yields an empty list.
			var asset = Cute.Toolbox.ResourcesManager.LoadObject(resourcePath, true) as TextAsset;
			if (asset != null)
			{
				foreach (ArrayList record in Cute.Utility.ConvertCSV(asset.text, true))
				{
					// Only the first column of each row is kept.
					list.Add((string)record[0]);
				}
			}
			return list;
		}

		private Dictionary<string, string> GetTextTable(string category)
		{
			Dictionary<string, string> table;
			if (!_textTables.TryGetValue(category, out table))
			{
				table = new Dictionary<string, string>();
				foreach (var columns in ReadCsv("text_" + category))
				{
					// A repeated id keeps its last text; each row needs at least two columns.
					table[columns[0]] = columns[1];
				}
				_textTables.Add(category, table);
			}
			return table;
		}

		private string GetText(string category, string id)
		{
			string text;
			// An id with no entry comes back unchanged, so GetItemText("abc") returns "abc" when
			// text_item.csv has no "abc" row.
			return GetTextTable(category).TryGetValue(id, out text) ? text : id;
		}

		/// <summary>
		/// Each getter reads text_ plus its category name, for example text_arena.csv.
		/// </summary>
		public string GetArenaText(string id) { return GetText("arena", id); }
		public string GetItemText(string id) { return GetText("item", id); }
		public string GetSleeveProductText(string id) { return GetText("sleeve_product", id); }
		public string GetBuildDeckProductText(string id) { return GetText("build_deck_product", id); }
		public string GetBuildDeckSeriesText(string id) { return GetText("build_deck_series", id); }
		public string GetLeaderSkinSeriesText(string id) { return GetText("leader_skin_series", id); }
		public string GetDegreeAchievementText(string id) { return GetText("degree_achievement", id); }
		public string GetDegreeCategoryText(string id) { return GetText("degree_category", id); }
		public string GetEmblemCategoryText(string id) { return GetText("emblem_category", id); }
		public string GetStorySectionTitleText(string id) { return GetText("story_section_title", id); }
	}
}
