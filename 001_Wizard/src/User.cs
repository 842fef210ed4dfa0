using UnityEngine;
using System;

/// <summary>
/// ユーザークラス.
/// </summary>
public class User : HeaderData
{
	/// <summary>
	/// Both properties keep their default values until a caller sets them.
	/// </summary>
	public User()
	{
	}

    /// <summary>
    /// マスターリセット実行時間
    /// </summary>
    public DateTime ConnectTimeForMasterReset { get; set; }

    /// <summary>
    /// アプリ起動してからの時間
    /// </summary>
    public float ConnectSinceStartUp { get; set; }
}
