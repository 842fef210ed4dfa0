/*
 * Base for both sequence managers. It holds a list of message dictionaries and the key name, fixed
 * at construction, under which each message carries its sequence number. Numbers are read by
 * parsing that entry, and the other members add, remove, count or list stocked entries.
 */
using System.Collections.Generic;

/// <summary>
/// シーケンス番号管理基底クラス
/// </summary>
public class StockSequenceMgr
{
	/// <summary>
	/// The getters hand out this same list object, so changes made through them change the stock.
	/// </summary>
	protected List<Dictionary<string, object>> sequenceDataList = new List<Dictionary<string, object>>();

	public class StringSequenceData
	{
		public StringSequenceData(string num, string uri)
		{
			SequenceNum = num;
			SequenceUri = uri;
		}

		public string SequenceNum { get; private set; }
		public string SequenceUri { get; private set; }
	}

	protected string sequenceName = string.Empty;

	public StockSequenceMgr(string name)
	{
		sequenceName = name;
	}

	/// <summary>
	/// 送信したSequenceNumber全データリスト取得
	/// </summary>
	/// <returns>送信したデータリスト</returns>
	public List<Dictionary<string, object>> GetStockDataList()
	{
		return sequenceDataList;
	}

	/// <summary>
	/// 指定したデータをストックから削除
	/// </summary>
	/// <param name="data">指定したデータ</param>
	public void RemoveSelectData(Dictionary<string, object> data)
	{
		if (data != null)
		{
			// Dictionary does not override Equals, so this removes the first entry that is the
			// same object, not an equal copy.
			sequenceDataList.Remove(data);
		}
	}

	/// <summary>
	/// ストックが空がチェック
	/// </summary>
	/// <returns>空の場合true</returns>
	public bool IsEmpty()
	{
		return sequenceDataList.Count == 0;
	}

	/// <summary>
	/// シーケンス番号がついたデータであれば、送信したデータリストに保持
	/// </summary>
	/// <param name="data">保持するデータ</param>
	public void StockData(Dictionary<string, object> data)
	{
		// No duplicate or number check happens here.
		sequenceDataList.Add(data);
	}

	public int GetSequenceNumber(Dictionary<string, object> data)
	{
		if (data.ContainsKey(sequenceName))
		{
			// int.Parse throws on text that is not an integer; a missing key gives 0 instead.
			return int.Parse(data[sequenceName].ToString());
		}

		return 0;
	}

	/// <summary>
	/// 保持したデータリストをクリア
	/// </summary>
	public void ClearSequenceDataList()
	{
		sequenceDataList.Clear();
	}

	public int GetSequenceDataCount()
	{
		if (sequenceDataList == null)
		{
			return 0;
		}

		return sequenceDataList.Count;
	}

	public List<StringSequenceData> GetAllSequenceNum()
	{
		List<StringSequenceData> seqNumList = new List<StringSequenceData>();

		for (int i = 0; i < sequenceDataList.Count; i++)
		{
			if (sequenceDataList[i].ContainsKey(sequenceName))
			{
				// Entries without the number key are skipped, and each kept entry must also have a
				// "uri" key or the indexer throws.
				seqNumList.Add(new StringSequenceData(sequenceDataList[i][sequenceName].ToString(), sequenceDataList[i]["uri"].ToString()));
			}
		}

		return seqNumList;
	}

	public bool IsIncludedSequenceName(Dictionary<string, object> receivedMessage)
	{
		return receivedMessage.ContainsKey(sequenceName);
	}

	public bool IsIncludedUri(string uri)
	{
		return sequenceDataList.Exists(x => x["uri"].ToString() == uri);
	}
}
