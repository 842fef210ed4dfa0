using UnityEngine;
/// <summary>
/// 看板共通クラス
/// 「リーダー変更、マッチング、戻るボタン」について共通処理を行っています。
/// 画面に看板表示の場合はこちらを継承してください。
/// </summary>
public class ArenaUIBase : UIBase
{
    /// <summary>
    /// 選択ボタン イン・アウト位置
    /// </summary>
    public readonly Vector3 LEADER_ENTRY_POSITION  = Vector3.right * 1500.0f;
    /// <summary>
    /// マッチングボタン イン・アウト位置
    /// </summary>
    public readonly Vector3 BATTLE_BUTTON_ENTRY_POSITION = Vector3.right * 500.0f;
    /// <summary>
    /// ウィンドウイン・アウト位置
    /// </summary>
    public readonly Vector3 WINDOW_ENTRY_POSITION = Vector3.left * 900.0f;


}
