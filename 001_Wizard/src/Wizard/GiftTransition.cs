namespace Wizard
{
	/// <summary>
	/// 報酬から遷移できる画面 (マスター gift_transition: 報酬種別, 報酬ID, 遷移先)
	/// </summary>
	public class GiftTransition
	{
		public int _rewardType;
		public long _rewardDetailId;
		public string _transition;

		public GiftTransition(string[] columns)
		{
			_rewardType = int.Parse(columns[0]);
			_rewardDetailId = long.Parse(columns[1]);
			_transition = columns[2];
		}
	}
}
