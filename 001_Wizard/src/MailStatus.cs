using UnityEngine;

public class MailStatus : MonoBehaviour {

	/// <summary>
	/// ステータスタイプ　
	/// </summary>
	public enum MailStatsType
	{
		/// <summary>
		/// Values are explicit; changing them changes the stored integer.
		/// </summary>
		STATE_NOREAD = 0,		//未読
		STATE_READ = 1,			//既読
		STATE_PROTECT = 2,		//保護中
		STATE_DELETED = 3,		//削除
	}

	/// <summary>
	/// 通常メール0(警告文)　
	/// プレゼントメール1　
	/// フレンド申請メール2　
	/// </summary>
	public enum MailType
	{
		/// <summary>
		/// Later members take implicit values in order, so inserting one shifts the rest; FRIEND is
		/// 2.
		/// </summary>
		NONE = 0,
		PRESENT,
		FRIEND,
		MESSAGE,
		REQUEST,
		PRESENTALL,
	}

	public MailStatsType MailStatusType{ get; set; }

	public MailType MailFormatType{ get; set; }

	public int MailID{ get; set; }

	public int LimitType{ get; set; }

}
