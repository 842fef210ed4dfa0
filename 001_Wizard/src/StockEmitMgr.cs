/*
 * Keeps the outgoing sequence counter, which starts at 1, alongside the inherited stock of sent
 * messages. AddSequenceNumber advances the counter and notifies OnUpdateCurrentSequenceNumber.
 * Stocked messages can be looked up by number or fetched as a whole. Recovery sets the counter to
 * a given value and empties the stock before notifying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;

/// <summary>
/// 送信SequenceNumber管理クラス
/// </summary>
public class StockEmitMgr : StockSequenceMgr
{

	public Action OnUpdateCurrentSequenceNumber;

	public StockEmitMgr(string name) : base(name)
	{
		SequenceNumber = 1;
	}

	public int SequenceNumber { get; private set; }

	/// <summary>
	/// 送信SequenceNumber加算処理
	/// </summary>
	public void AddSequenceNumber()
	{
		SequenceNumber++;

		OnUpdateCurrentSequenceNumber.Call();
	}

	/// <summary>
	/// 送信SequenceNumberリセット処理
	/// </summary>
	public void ResetSequence()
	{
		// Unlike Recovery, this leaves the stock and the callback untouched.
		SequenceNumber = 1;
	}

	/// <summary>
	/// 指定されたシーケンス番号のデータを取得
	/// </summary>
	/// <param name="num">シーケンス番号</param>
	/// <returns>指定したシーケンス番号のデータ</returns>
	public Dictionary<string, object> GetSelectData(int num)
	{
		// Only the first entry whose number matches is returned.
		var data = sequenceDataList.FirstOrDefault(d => GetSequenceNumber(d) == num);
		if (data == null)
		{
			return null;
		}

		return data;
	}

	/// <summary>
	/// 送信したSequenceNumber全データリスト取得
	/// </summary>
	/// <returns>送信したデータリスト</returns>
	public List<Dictionary<string, object>> GetSequenceAllData()
	{
		return sequenceDataList;
	}

	/// <summary>
	/// 送信SequenceNumberリカバリ処理
	/// </summary>
	/// <param name="sequenceNumber">リカバリーする値</param>
	public void Recovery(int sequenceNumber)
	{
		SequenceNumber = sequenceNumber;
		ClearSequenceDataList();

		OnUpdateCurrentSequenceNumber.Call();
	}
}
