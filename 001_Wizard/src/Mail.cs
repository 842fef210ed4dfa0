using Wizard;

/// <summary>
/// プレゼント(メール)画面
/// </summary>
public class Mail : UIBase
{
	/// <summary>受け取り期限(unix時刻)の表示。端末の時刻で出す</summary>
	public static string GetTimeLeft(long limitTime)
	{
		return ConvertTime.ToLocal(ConvertTime.UnixTimeToDateTime(limitTime), ConvertTime.FORMAT.TIME_DATE_LONG);
	}

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
	}

	protected override void onOpen()
	{
		UIManager.GetInstance().OnReadyViewScene(true);
	}
}
