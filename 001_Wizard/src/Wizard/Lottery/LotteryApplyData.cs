/*
 * Holds the optional lottery notice shown after a battle. A null, non-object or empty JSON leaves
 * IsEnable false with every text empty. Otherwise all three texts are read and IsEnable is set.
 */
using LitJson;

namespace Wizard.Lottery
{
	/// <summary>
	/// 対戦後の抽選応募の告知 (achieved_info の lottery: banner_file_name, dialog_title, dialog_message)
	/// </summary>
	public class LotteryApplyData
	{
		public bool IsEnable { get; private set; }
		public string BannerFileName { get; private set; }
		public string DialogTitle { get; private set; }
		public string DialogMessage { get; private set; }

		private LotteryApplyData()
		{
			// Every instance starts with empty texts, so callers never see null, even for
			// EmptyData.
			BannerFileName = DialogTitle = DialogMessage = string.Empty;
		}

		public LotteryApplyData(JsonData data) : this()
		{
			if (data == null || !data.IsObject || data.Count == 0)
			{
				return;
			}
			IsEnable = true;
			BannerFileName = data["banner_file_name"].ToString();
			DialogTitle = data["dialog_title"].ToString();
			DialogMessage = data["dialog_message"].ToString();
		}

		/// <summary>
		/// 応募のないとき
		/// </summary>
		public static LotteryApplyData EmptyData()
		{
			return new LotteryApplyData();
		}
	}
}
