using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 終了時刻までの残り時間
	/// Counted from the server time of the answer that gave the end time, plus the real time
	/// passed since.
	/// </summary>
	public class RemainTime
	{
		private readonly long _endUnixTime;
		private readonly double _serverUnixTime;
		private readonly float _sinceStartUp;

		/// <param name="endTime">終了時刻 (UTCの日時テキスト)</param>
		/// <param name="serverUnixTime">応答のサーバー時刻</param>
		public RemainTime(string endTime, double serverUnixTime)
		{
			_endUnixTime = ConvertTime.DateTimeToUnixTime(DateTime.Parse(endTime));
			_serverUnixTime = serverUnixTime;
			_sinceStartUp = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 今のサーバー時刻
		/// </summary>
		public double NowUnixTime
		{
			get { return _serverUnixTime + (Time.realtimeSinceStartup - _sinceStartUp); }
		}

		/// <summary>
		/// 残り秒数 (過ぎていれば0以下)
		/// </summary>
		public int Second
		{
			get { return (int)(_endUnixTime - NowUnixTime); }
		}

		/// <summary>
		/// 残り時間の表示 (1日以上は日、1時間以上は時間、それ未満は分)
		/// </summary>
		public string GetShowText(string dayTextId = "Shop_0179", string hourTextId = "Shop_0178", string minuteTextId = "Shop_0177")
		{
			int second = Math.Max(0, Second);
			if (second >= 24 * 60 * 60)
			{
				return Data.SystemText.Get(dayTextId, new string[] { (second / (24 * 60 * 60)).ToString() });
			}
			if (second >= 60 * 60)
			{
				return Data.SystemText.Get(hourTextId, new string[] { (second / (60 * 60)).ToString() });
			}
			return Data.SystemText.Get(minuteTextId, new string[] { Math.Max(1, second / 60).ToString() });
		}
	}
}
