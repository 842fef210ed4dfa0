using Cute;
using Wizard;

/// <summary>
/// The texts and the server of the data-transfer-by-e-mail screens, in the current text
/// language: each text is the SystemText of key "NtDataTranslate_" and the field's name.
/// </summary>
public class NtDataTranslateInfo
{
	private const string TEXT_KEY_PREFIX = "NtDataTranslate_";

	public string serverUrl;
	public string buttonTitle;
	public string ERROR_TITLE;
	public string titleStatement;
	public string containStatement;
	public string titleEmail;
	public string emailAddress1;
	public string emailAddress2;
	public string emailAddressTip1;
	public string emailAddressTip2;
	public string titleSuccess;
	public string containSuccess;
	public string titleRebind;
	public string containRebind;
	public string titleTip;
	public string containTip;
	public string button_id1;
	public string button_id2;
	public string button_id3;
	public string button_id4;
	public string button_id5;
	public string button_id6;
	public string button_id7;

	public static NtDataTranslateInfo Init()
	{
		var info = new NtDataTranslateInfo();
		info.serverUrl = CustomPreference.GetApplicationServerURL();
		foreach (var field in typeof(NtDataTranslateInfo).GetFields())
		{
			if (field.Name != "serverUrl")
			{
				field.SetValue(info, Data.SystemText.Get(TEXT_KEY_PREFIX + field.Name));
			}
		}
		return info;
	}
}
