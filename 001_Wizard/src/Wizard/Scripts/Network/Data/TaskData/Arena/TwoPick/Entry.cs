/*
 * Reads the candidate class ids offered at two-pick entry from candidate_class_list.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのエントリー応答 (候補クラス)
	/// </summary>
	public class Entry
	{
		public int[] candidateClassIds = new int[0];

		public Entry(JsonData data)
		{
			// Null data or a missing list leaves an empty array.
			if (data == null || !data.Keys.Contains("candidate_class_list"))
			{
				return;
			}
			var classes = data["candidate_class_list"];
			candidateClassIds = new int[classes.Count];
			for (int i = 0; i < classes.Count; i++)
			{
				candidateClassIds[i] = classes[i].ToInt();
			}
		}
	}
}
