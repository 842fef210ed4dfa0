/*
 * Implements the network logger interface with methods that do nothing and an empty enumeration,
 * so callers can log unconditionally and nothing is kept.
 */
using System.Collections;
using System.Collections.Generic;


// 何もしないロガー.
public class NetworkNullLogger : INetworkLogger<NetworkLog>
{
	// インスタンス作成
	public NetworkNullLogger ()
	{
	}


	#region IEnumerable implementation

	// ログの列挙
	public IEnumerator<NetworkLog> GetEnumerator ()
	{
		// Yields nothing, so enumerating this logger always gives an empty sequence.
		yield break;
	}

	#endregion

	#region IEnumerable implementation

	/// <summary>
	/// The non-generic enumerator forwards to the generic one.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator ()
	{
		return GetEnumerator ();
	}
	#endregion

	#region INetworkLogger implementation

	// info文
	public void LogInfo (string text)
	{
	}

	// error文
	public void LogError (string text)
	{
	}

	// warning文
	public void LogWarning (string text)
	{
	}

	// ログのクリア
	public void ClearLog ()
	{
	}
	#endregion
}
