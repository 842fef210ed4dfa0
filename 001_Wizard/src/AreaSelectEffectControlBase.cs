using UnityEngine;

/// <summary>
/// 各章ごとで指定したい演出があれば継承して使います
/// </summary>
public class AreaSelectEffectControlBase : MonoBehaviour
{
	public virtual void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, AreaSelectUI.ChapterData chapterData)
	{
	}

	/// <summary>
	/// BGの演出設定
	/// </summary>
	/// <param name="effect">true:オン false:オフ</param>
	public virtual void SetActiveBGEffect(bool effect)
	{
	}

	/// <summary>
	/// 演出の作成がすべて終了時に呼ばれる
	/// </summary>
	public virtual void SetupEnd()
	{
		// Stays true once set; subclasses use it to skip sound while the effects are still being
		// built.
		IsSetupEnd = true;
	}

	/// <summary>
	/// 演出の作成がすべて終了しているかどうか
	/// </summary>
	protected bool IsSetupEnd { get; private set; }
}
