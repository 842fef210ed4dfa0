using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// ストーリーの敵AI設定の一覧 (敵AI IDで引く)
	/// </summary>
	public class StoryAISettingList
	{
		private readonly Dictionary<int, StoryAISettingData> _dataTable = new Dictionary<int, StoryAISettingData>();

		public StoryAISettingList(ArrayList csvData)
		{
			foreach (ArrayList record in csvData)
			{
				var data = new StoryAISettingData((string[])record.ToArray(typeof(string)));
				_dataTable[data.EnemyAiId] = data;
			}
		}

		/// <summary>
		/// An unknown id throws KeyNotFoundException.
		/// </summary>
		public StoryAISettingData GetSettingData(int enemyAiId)
		{
			return _dataTable[enemyAiId];
		}
	}
}
