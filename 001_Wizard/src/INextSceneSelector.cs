using UnityEngine;

/// <summary>
/// バトル結果の後に出す選択(次の画面へ、もう一度など)。バトルの種類ごとに実装する。
/// </summary>
public interface INextSceneSelector
{
	/// <summary>勝敗と、選択を置くオブジェクトで準備する</summary>
	void Setup(bool isWin, GameObject gameObject);
	/// <summary>選択を出す</summary>
	void Show();
}
