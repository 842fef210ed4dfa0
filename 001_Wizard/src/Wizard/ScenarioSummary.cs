/*
 * Loads the summary CSV for one section asynchronously through the Cute resources manager and
 * fills a table keyed by character ID and chapter ID. IsValid turns true once every row has been
 * added. GetData reads that table, and Dispose releases the loaded asset and empties the table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	// あらすじ取得用.
	public class ScenarioSummary
	{
		private const string FILE_NAME_PREFIX = "scenario_text_summary_";

		private string m_loadFile;

		/// パブリックメソッド

		public ScenarioSummary(int sectionId)
		{
			IsValid = false;

			var resMgr = Cute.Toolbox.ResourcesManager;

			var fileName = FILE_NAME_PREFIX + sectionId;
			// The path is kept so that Dispose can remove the same asset.
			m_loadFile = resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryText, false);

			resMgr.StartCoroutine_LoadAssetGroupAsync(
				m_loadFile,
				() =>
				{
					// データ作る.
					var asset = resMgr.LoadObject(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryText, true), true, false) as TextAsset;
					// Each row is read as character ID, chapter ID, title, past summary, before
					// summary and after summary. A row with fewer than six cells, or an ID that is
					// not an integer, throws.
					var arr = Cute.Utility.ConvertCSV(asset.ToString(), true);

					foreach (ArrayList rowArray in arr)
					{
						var iArray = (string[])rowArray.ToArray(typeof(string));

						// The counter starts at -1 so that the first ++i reads cell 0; C#
						// evaluates the arguments left to right.
						var i = -1;
						// Add throws if a character and chapter pair appears twice.
						DataTable.Add(
							new MyKey(int.Parse(iArray[++i]), int.Parse(iArray[++i]))
							, new Data(iArray[++i], iArray[++i], iArray[++i], iArray[++i])
						);
					}

					IsValid = true;
				},
				true	// 見つからなくてもスルー
			);
		}

		/// <summary>
		/// キャラクターとチャプターのIDからあらすじのデータを取得する
		/// </summary>
		/// <param name="charaId">キャラクターID</param>
		/// <param name="chapterId">チャプターID</param>
		public Data GetData(int charaId, int chapterId)
		{
			var key = new MyKey(charaId, chapterId);

			// This returns null for a missing pair, and also before loading has finished or after
			// Dispose.
			if (!DataTable.ContainsKey(key))
			{
				return null;	// データなし.
			}

			return DataTable[key];
		}

		/// <summary>
		/// MyKey does not override Equals, so the table matches keys only through MyKeyComparer.
		/// </summary>
		private class MyKey
		{
			public MyKey(int charaId, int chapterId)
			{
				CharaId = charaId;
				ChapterId = chapterId;
			}

			public int CharaId { get; private set; }
			public int ChapterId { get; private set; }
		}

		// ディクショナリのキー（同じ値ではじくため）
		private class MyKeyComparer : IEqualityComparer<MyKey>
		{
			public bool Equals(MyKey x, MyKey y)
			{
				return x.CharaId == y.CharaId && x.ChapterId == y.ChapterId;
			}
			public int GetHashCode(MyKey obj)
			{
				// For example, (3, 7) hashes to 307. (1, 100) and (2, 0) both hash to 200, but
				// Equals still tells them apart.
				return obj.CharaId * 100 + obj.ChapterId;
			}
		}

		/// <summary>
		/// あらすじ一つのデータ
		/// </summary>
		public class Data
		{
			public Data(string title, string pastSummary, string beforeSummary, string afterSummary)
			{
				Title = title;
				PastSummary = pastSummary;
				BeforeSummary = beforeSummary;
				AfterSummary = afterSummary;
			}
			public string Title { get; private set; }
			public string PastSummary { get; private set; }
			public string BeforeSummary { get; private set; }
			public string AfterSummary { get; private set; }
		}

		/// ローカル変数

		// あらすじ用テーブル
		// 参照用データをこの中で確保
		private IDictionary<MyKey, Data> DataTable = new Dictionary<MyKey, Data>(new MyKeyComparer());

		/// 外部設定変数

		public bool IsValid { get; private set; }

		/// ライフサイクル

		public void Dispose()
		{
			Cute.Toolbox.ResourcesManager.RemoveAsset(m_loadFile);
			m_loadFile = null;

			// IsValid is not reset here and stays at its last value.
			DataTable.Clear();
		}
	}
}
