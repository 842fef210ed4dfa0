using System.Collections;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 練習の敵AI設定の一覧 (クラスと難易度で引く)
	/// </summary>
	public class PracticeAISettingList
	{
		private readonly List<PracticeAISettingData> _dataList = new List<PracticeAISettingData>();

		public PracticeAISettingList(ArrayList csvData)
		{
			foreach (ArrayList record in csvData)
			{
				_dataList.Add(new PracticeAISettingData((string[])record.ToArray(typeof(string))));
			}
		}

		/// <summary>
		/// Null when the class has no setting of that difficulty.
		/// </summary>
		public PracticeAISettingData GetSettingData(int classId, int difficulty)
		{
			return _dataList.Find(data => data.ClassId == classId && data.Difficulty == difficulty);
		}
	}
}
