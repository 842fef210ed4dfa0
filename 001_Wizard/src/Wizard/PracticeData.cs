/*
 * Reads one practice record from a JSON object: class_id and difficulty must be present, while a
 * missing is_clear counts as not cleared.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 練習のクラス・難易度1件 (class_id, difficulty, is_clear)
	/// </summary>
	public class PracticeData
	{
		public int ClassId { get; private set; }
		public int Difficulty { get; private set; }
		public bool IsClear { get; private set; }

		public PracticeData(JsonData data)
		{
			ClassId = data["class_id"].ToInt();
			Difficulty = data["difficulty"].ToInt();
			IsClear = data.Keys.Contains("is_clear") && data["is_clear"].ToBoolean();
		}
	}
}
