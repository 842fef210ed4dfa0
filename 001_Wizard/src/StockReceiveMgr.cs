/*
 * Tracks incoming sequenced messages: SequenceAlreadyNumber is the highest number applied so far,
 * and messages that arrive out of order wait in the inherited stock. A caller can screen a message
 * with IsNoStockData and CheckStockData, stock it, take the lowest stocked entry with
 * GetFrontData, and advance the mark through UpdateSequenceAlreadyNumber. Opponent-disconnect
 * messages get the number one past the mark and are recorded so they pass CheckStockData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Wizard;

/// <summary>
/// 受信SequenceNumber管理クラス
/// </summary>
public class StockReceiveMgr : StockSequenceMgr
{
	public event Action OnUpdateMaxSequenceNumber;

	/// <summary>
	/// Numbers handed out by SettingOppoDisconnectSequenceNumber; CheckStockData accepts any
	/// message carrying one of them.
	/// </summary>
	List<int> DisConnectIndexList = new List<int>();

	public StockReceiveMgr(string name) : base(name)
	{

	}

	/// <summary>
	/// 受信SequencNumber
	/// </summary>
	public int SequenceAlreadyNumber { get; private set; }

	public Dictionary<string, object> GetFrontData()
	{
		if (sequenceDataList.Count == 0)
		{
			return null;
		}

		var minData = -1;
		Dictionary<string, object> minDataObj = new Dictionary<string, object>();

		foreach (var item in sequenceDataList)
		{
			// The -1 sentinel marks that nothing is chosen yet; on ties the earlier entry is kept.
			if (minData == -1 || GetSequenceNumber(item) < minData)
			{
				minData = GetSequenceNumber(item);
				minDataObj = item;
			}
		}

		return minDataObj;
	}

	public Dictionary<string, object> FindData(int sequenceNum)
	{
		if (sequenceDataList.Count == 0)
		{
			return null;
		}

		return sequenceDataList.Find(x => GetSequenceNumber(x) == sequenceNum);
	}

	public int GetMaxSequenceNumber()
	{
		if (sequenceDataList.Count == 0)
		{
			return SequenceAlreadyNumber;
		}

        // Walks upward from the mark while the next number is stocked: with the mark at 5 and 6, 7
        // and 9 stocked, it returns 7 because 8 is absent.
        int seqNum = SequenceAlreadyNumber;

        while (true)
        {
            bool isNext = false;

            foreach (var item in sequenceDataList)
            {
                if (GetSequenceNumber(item) == seqNum + 1)
                {
                    seqNum = GetSequenceNumber(item);
                    isNext = true;
                    break;
                }
            }

            if (isNext)
            {
                continue;
            }
            
            break;
        }

        return seqNum;
    }

	/// <summary>
	/// 受信したデータをストックしてよいかチェック
	/// </summary>
	/// <param name="data">受信したデータ</param>
	public bool CheckStockData(Dictionary<string, object> data)
	{
		if (DisConnectIndexList.Any(d => d == GetSequenceNumber(data)))
		{
			return true;
		}

		int dataSequenceNumber = GetSequenceNumber(data);
		string dataUri = data["uri"].ToString();

		// Numbers at or below the mark were already handled and are refused.
		if (dataSequenceNumber <= SequenceAlreadyNumber)
		{
			LocalLog.AccumulateLastTraceLog("CheckStockData False  SequenceAlreadyNumber " + SequenceAlreadyNumber + "dataSequenceNumber" + dataSequenceNumber);
			return false;
		}
		else
		{
			bool isExist = sequenceDataList.Any(d => dataSequenceNumber == GetSequenceNumber(d));

			if (isExist)
			{
				LocalLog.AccumulateLastTraceLog("CheckStockData False Already dataSequenceNumber" + dataSequenceNumber);

				// A refusal needs both a stocked entry with the same number and a stocked entry
				// with the same uri, and these may be different entries. A matching number with a
				// new uri is still accepted.
				if (sequenceDataList.Any(d => d["uri"].ToString() == dataUri))
				{
					LocalLog.AccumulateLastTraceLog("CheckStockData False Already Uri" + dataUri);
					return false;
				}
			}
		}

		return true;
	}

	public void SettingOppoDisconnectSequenceNumber(Dictionary<string, object> data)
	{
		if (data["uri"].ToString() == "OppoDisconnect")
		{
			// Stored as a string, since GetSequenceNumber parses the value's string form.
			data[sequenceName] = (SequenceAlreadyNumber + 1).ToString();
			DisConnectIndexList.Add(SequenceAlreadyNumber + 1);
		}
	}

	/// <summary>
	/// 受信した時だけ
	/// </summary>
	/// <param name="data">受信したデータ</param>
	public void UpdateSequenceAlreadyNumber(Dictionary<string, object> data)
	{
		int dataSequenceNumber = GetSequenceNumber(data);

		// The mark only moves up: at 4, a message numbered 3 leaves it at 4.
		if (SequenceAlreadyNumber < dataSequenceNumber)
		{
			SequenceAlreadyNumber = dataSequenceNumber;
		}
	}

	/// <summary>
	/// ストックに溜めるデータがあるかチェック
	/// </summary>
	/// <param name="data">受信したデータ</param>
	/// <returns>ストックに溜めないデータの場合はtrue</returns>
	public bool IsNoStockData(Dictionary<string, object> data)
	{
		// 個別処理
		if (data["uri"].ToString() == NetworkBattleDefine.NetworkBattleURI.JudgeResult.ToString() ||
			data["uri"].ToString() == NetworkBattleDefine.NetworkBattleURI.BattleFinish.ToString())
		{
		return true;
		}

		// sequenceNumberを持っていなかったら
		if (!data.ContainsKey(sequenceName))
		{
			return true;
		}

		// シーケンス番号を持たないデータ
		int sequenceNum = GetSequenceNumber(data); // 受信したデータのシーケンス番号を取得
		// A value of 0 is treated as unsequenced, the same result GetSequenceNumber gives for a
		// missing key.
		if (sequenceNum == 0) //メッセージが0なら除外
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// SequenceAlreadyNumberをリカバリーし、今まで保持していたデータリストをクリア
	/// </summary>
	/// <param name="sequenceAlreadyNumber">リカバリーする値</param>
	public void Recovery(int sequenceAlreadyNumber)
	{
		// Unlike UpdateSequenceAlreadyNumber, this can lower the mark.
		SequenceAlreadyNumber = sequenceAlreadyNumber;
		ClearSequenceDataList();

		OnUpdateMaxSequenceNumber.Call();
	}
}
