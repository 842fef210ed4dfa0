using UnityEngine;

/// <summary>
/// 詳細説明のダイアログ.
/// </summary>
public class ColosseumDetailTotalBp : MonoBehaviour
{

	/// <summary>
	/// 合計BPのラベル
	/// </summary>
	[SerializeField]
	private UILabel _totalBpLabel = null;

	/// <summary>
	/// 合計BP最大値のラベル
	/// </summary>
	[SerializeField]
	private UILabel _totalBpMaxLabel = null;

	/// <summary>
	/// 合計BP最大値のプログレスバー
	/// </summary>
	[SerializeField]
	private UISprite _totalBpGaugeBar = null;

	/// <summary>
	/// 合計BP最大値に達しているかのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _totalBpComplete = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		ArenaColosseum ColosseumInfoData = Wizard.Data.ArenaData.ColosseumData;
		var totalBp = ColosseumInfoData.TotalBp; // 合計BP
		var totalBpMax = ColosseumInfoData.TotalBpMax; // 合計BP最大値
		_totalBpLabel.text = totalBp.ToString();
		_totalBpMaxLabel.text = Wizard.Data.SystemText.Get("Colosseum_0111", new string[] { totalBpMax.ToString() });
		// The fill ratio is clamped to 0..1, so a total above the cap or below zero still draws a
		// valid gauge; a zero cap gives infinity or NaN from the float divide.
		_totalBpGaugeBar.fillAmount = Mathf.Min(Mathf.Max(totalBp / (float)totalBpMax, 0f), 1f); // 合計BPのゲージ;
		// The complete marker shows only on exact equality, not when the total goes past the cap.
		_totalBpComplete.SetActive(totalBp == totalBpMax); // 合計BPが最大値かどうか
	}
}
