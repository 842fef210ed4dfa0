/*
 * Holds the inspector references for one row of item display: a button, its label, the name and
 * info labels, and an icon.
 */
using UnityEngine;
using Cute;

/// <summary>
/// 所持済みで利用できないアイテムの表示
/// 所持お守り画面から、禁忌進化を誘導する
/// </summary>
public class UserTicketCountContents : MonoBehaviour
{
    public UIButton ButtonChangeScene;  // 取得状態によって非表示になるボタン
    public UILabel ButtonLabel;
    public UILabel ItemNameLabel;
    public UILabel InfoLabel;
    public UITexture IconTexture;
}
