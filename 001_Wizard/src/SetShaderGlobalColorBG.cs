/*
 * Fades one global shader colour between colorNormal and colorDark. The two fade methods only set
 * a target rate of 1 or 0, and Update moves the current rate toward that target a little each
 * frame, pushing the blended colour to every shader after each step.
 */
using UnityEngine;

/// <summary>
/// フィールドの明るさ(シェーダーのグローバル色)。カードの進化やスキルの対象選択の間は
/// 背景を暗くし(フェードイン)、終わったら元に戻す(フェードアウト)。
/// </summary>
public class SetShaderGlobalColorBG : MonoBehaviour
{
	private const string GLOBAL_COLOR_NAME = "_GlobalColorBG";

	public Color colorNormal = Color.white;
	public Color colorDark = Color.gray;
	public float fadeTime = 0.3f;

	private float _rate;
	private float _targetRate;

	/// <summary>暗くしている(暗くしていく途中を含む)か</summary>
	public bool IsFadeIn
	{
		get { return _targetRate > 0f; }
	}

	/// <summary>今の明るさをシェーダーに設定し直す</summary>
	public void Start()
	{
		Apply();
	}

	public void ChangeGlobalShaderColorFadeIn()
	{
		_targetRate = 1f;
	}

	public void ChangeGlobalShaderColorFadeOut()
	{
		_targetRate = 0f;
	}

	private void Update()
	{
		if (_rate == _targetRate)
		{
			return;
		}
		// With fadeTime 0.3 at 60 fps, each step is about 0.056, so a full fade takes about 18
		// frames. A fadeTime of 0 or less jumps straight to the target.
		float step = fadeTime > 0f ? Time.deltaTime / fadeTime : 1f;
		_rate = _rate < _targetRate ? Mathf.Min(_rate + step, _targetRate) : Mathf.Max(_rate - step, _targetRate);
		Apply();
	}

	private void Apply()
	{
		Shader.SetGlobalColor(GLOBAL_COLOR_NAME, Color.Lerp(colorNormal, colorDark, _rate));
	}
}
