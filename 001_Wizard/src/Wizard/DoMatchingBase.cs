/*
 * Sends a matching request with a deck number, an init flag and a log value, and copies the
 * reply's matching fields into Data.DoMatchingDetail. SetParameter fills Params before sending,
 * and SettingDoMatchingData reads ResponseData["data"] afterwards.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 対戦相手を探すリクエスト(マッチング)の共通部分。送るのは使うデッキ、初期化の要否、ログの種類で、
	/// 受け取ったマッチングの状態、待ち時間、対戦サーバーをData.DoMatchingDetailに置く。
	/// </summary>
	public class DoMatchingBase : BaseTask
	{
		public class DoMatchingParam : BaseParam
		{
			public int deck_no;
			public int need_init;
			public int log;
		}

		public virtual void SetParameter(int deck_no, int need_init, int log)
		{
			var param = new DoMatchingParam();
			param.deck_no = deck_no;
			param.need_init = need_init;
			param.log = log;
			Params = param;
		}

		/// <summary>マッチングの結果をData.DoMatchingDetailに置く</summary>
		protected void SettingDoMatchingData()
		{
			JsonData data = ResponseData["data"];
			var detail = new DoMatchingDetail();
			detail.matchingState = GetInt(data, "matching_state");
			detail.timeoutPeriod = GetInt(data, "timeout_period");
			detail.retryPeriod = GetInt(data, "retry_period");
			detail.battleId = GetString(data, "battle_id");
			detail.nodeServerUrl = GetString(data, "node_server_url");
			// Replaces the whole detail, so no field from an earlier reply remains.
			Data.DoMatchingDetail.data = detail;
		}

		private static int GetInt(JsonData data, string key)
		{
			// A missing key yields 0; for example, a reply without "retry_period" gives
			// retryPeriod 0.
			return data.Keys.Contains(key) ? data[key].ToInt() : 0;
		}

		private static string GetString(JsonData data, string key)
		{
			// Both an absent key and a JSON null yield string.Empty.
			return data.Keys.Contains(key) && data[key] != null ? data[key].ToString() : string.Empty;
		}
	}
}
