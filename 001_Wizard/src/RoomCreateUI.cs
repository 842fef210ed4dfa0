/*
 * Fills the room-creation explanation label with RuleName. When IsShowCheckBox is set, it also
 * shows a toggle whose state is loaded from and saved back to a PlayerPrefsWrapper flag; otherwise
 * the toggle is hidden. The widget pivot changes with the toggle's visibility. Both properties
 * must be assigned before Start runs, because the label and the toggle are set up there only once.
 */
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;

/// <summary>
/// ルーム作成画面に出るテキストを調整するためのスクリプト.
/// </summary>
public class RoomCreateUI : MonoBehaviour
{
#pragma warning disable 649
    /// <summary>
    /// 説明表示用テキストウインドウ.
    /// </summary>
	[SerializeField]
	UILabel m_text;

	/// <summary>
	/// 「簡易ステージのみ」を決めるトグルガジェット.
	/// </summary>
	[SerializeField]
	ItemToggle m_simpleStageToggle;
#pragma warning restore 649

	// ゲームモード名.
	public string RuleName { get; set; }

	// 簡易ステージのみ表示かどうか.
	public bool IsShowCheckBox { get; set; }

	// Use this for initialization
	public void Start()
	{
		var systemText = Data.SystemText;
		var widget = GetComponent<UIWidget>();

		// テキスト初期化.
		m_text.text = systemText.Get("Dia_Room_001_Text", RuleName);

		// トグル見せるかどうかの判定
		if (IsShowCheckBox)
		{
			SettingToggle_SimpleStage();
			widget.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			m_simpleStageToggle.gameObject.SetActive(false);
			widget.pivot = UIWidget.Pivot.Bottom;
		}
	}
    // データセット用.
    private ItemToggle SettingToggle_SimpleStage()
    {
        var systemText = Data.SystemText;
        var item = this.m_simpleStageToggle;
        item.SetTitleLabel(systemText.Get("Dia_Room_001_CheckBox"));
        // 表示用情報の取得
        item.SetValue(PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT), true);
        // Callback時の処理
        item.AddChangeCallback(() =>
        {
            // トグルの状態を読み込む
            var value = item.GetValue();
            // 設定を保存
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ROOM_MATCH_FRIEND_WATCH_PERMIT, value);
        });
        item.SetActive_SeparatorLine(true);
        return item;
    }
}
