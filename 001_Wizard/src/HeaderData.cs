/// <summary>
/// HeaderDataクラス.
/// </summary>
public class HeaderData
{
	/// <summary>
	/// 結果コード
	/// </summary>
	public int result_code;

	/// <summary>
	/// リソースバージョン
	/// </summary>
	public int resource_version;

	/// <summary>
	/// CSVバージョン
	/// </summary>
	public string parameter_version;

	/// <summary>
	/// サーバータイム
	/// </summary>
	public int servertime;

	/// <summary>
	/// UDID
	/// </summary>
	public string udid;

	/// <summary>
	/// ユーザーID
	/// </summary>
	public int viewer_id;

	/// <summary>
	/// サーバーから利用者へのメッセージ
	/// </summary>
	public string result_message;
}
