/*
 * Holds the three class and character candidates offered for a two-pick run and the ones chosen,
 * read from a class_info object.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickのクラス候補と選んだクラス (class_info)
	/// </summary>
	public class CandidateClass
	{
		public int classId1;
		public int classId2;
		public int classId3;
		public int charaId1;
		public int charaId2;
		public int charaId3;
		public int selectedClassId;
		public int selectedCharacterId;

		public CandidateClass()
		{
		}

		public CandidateClass(JsonData data)
		{
			// A null object leaves every field at 0, the same as the parameterless constructor.
			if (data == null)
			{
				return;
			}
			// Each key is read only when present, so a missing key keeps 0.
			// TwoPickInfo.GetPrepareState treats a selectedClassId of 0 as no class chosen yet.
			var keys = data.Keys;
			if (keys.Contains("class_id_1")) { classId1 = data["class_id_1"].ToInt(); }
			if (keys.Contains("class_id_2")) { classId2 = data["class_id_2"].ToInt(); }
			if (keys.Contains("class_id_3")) { classId3 = data["class_id_3"].ToInt(); }
			if (keys.Contains("chara_id_1")) { charaId1 = data["chara_id_1"].ToInt(); }
			if (keys.Contains("chara_id_2")) { charaId2 = data["chara_id_2"].ToInt(); }
			if (keys.Contains("chara_id_3")) { charaId3 = data["chara_id_3"].ToInt(); }
			if (keys.Contains("selected_class_id")) { selectedClassId = data["selected_class_id"].ToInt(); }
			if (keys.Contains("selected_chara_id")) { selectedCharacterId = data["selected_chara_id"].ToInt(); }
		}
	}
}
