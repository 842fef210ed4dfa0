/*
 * Holds one log entry: a level, a message and the UTC time at construction. ToString renders it as
 * "time:[Level]message".
 */
using System;

// ネットワークが出力したログ情報を格納するクラス
public class NetworkLog
{
	private const string FORMAT = "{0}:[{1}]{2}";

	// ログレベル
	public enum LogLevel{ 
		Info,
		Warning,
		Error 
	}

	// ログの出力レベル
	public LogLevel Level { get;private set; }
	// メッセージ内容
	public string Message { get;private set; }
	// 出力時刻
	public DateTime Time { get;private set; }

	// 引数付きコンストラクタ
	public NetworkLog(LogLevel level,string message){
		Level = level;
		Message = message;
		Time = DateTime.UtcNow;
	}

	// ログを表示するときにわかりやすくする
	public override string ToString ()
	{
		return string.Format (FORMAT, Time, Level.ToString(), Message);
	}
}
