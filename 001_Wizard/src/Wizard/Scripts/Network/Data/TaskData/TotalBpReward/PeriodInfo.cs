/*
 * Builds battle-point period info from JSON response data or from nothing. Initialize replaces the
 * whole detail, so it can rebuild an existing instance.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.TotalBpReward {
    public class PeriodInfo : HeaderData
	{
		public PeriodInfo(JsonData data = null)
		{
			this.Initialize(data : data);
		}
		
		public void Initialize(JsonData data = null)
		{
			this.data = new PeriodInfoDetail(data);
		}
		
		public PeriodInfoDetail data;
	}

	public class PeriodInfoDetail
	{
		public PeriodInfoDetail(JsonData data)
		{
			// With no data, the period is built from null and isNotified stays true. Otherwise
			// is_notified equal to 1 gives true, and any other number gives false.
			if(data == null)
			{
				this.period = new global::Wizard.Scripts.Network.Data.TableData.TotalBpReward.Period(data: null);
				this.isNotified = true;
			}
			else
			{
				this.period = new global::Wizard.Scripts.Network.Data.TableData.TotalBpReward.Period(data: data["period"]);
				
				// お知らせ済みかどうか
				this.isNotified = data["is_notified"].ToInt() == 1;
			}
		}
		
		// 期間情報
		public global::Wizard.Scripts.Network.Data.TableData.TotalBpReward.Period period;	
		
		// お知らせ済みかどうか
		public bool isNotified = true;
	}
}
