using UnityEngine;

/// <summary>ラベルの文字色</summary>
public static class LabelDefine
{
	/// <summary>通常の文字</summary>
	public static readonly Color TEXT_COLOR_NORMAL = Color.white;
	/// <summary>押せるボタンの文字</summary>
	public static readonly Color TEXT_COLOR_BUTTON_ENABLE = Color.white;
	/// <summary>押せないボタンの文字</summary>
	public static readonly Color TEXT_COLOR_BUTTON_DISABLE = new Color(0.5f, 0.5f, 0.5f, 1f);
	/// <summary>キーワード(能力の名前)</summary>
	public static readonly Color TEXT_COLOR_KEYWORD = new Color(1f, 0.85f, 0.3f, 1f);
	/// <summary>クリーム色</summary>
	public static readonly Color TEXT_COLOR_CREAM = new Color(1f, 0.97f, 0.85f, 1f);
	/// <summary>灰色(#B0B0B0)</summary>
	public static readonly Color TEXT_COLOR_B0B0B0 = new Color(176f / 255f, 176f / 255f, 176f / 255f, 1f);
	/// <summary>警告の赤</summary>
	public static readonly Color TEXT_COLOR_RED = Color.red;
}
