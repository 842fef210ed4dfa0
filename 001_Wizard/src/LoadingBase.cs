/*
 * Drives a loading screen. While the component is enabled, a coroutine recomputes a progress
 * fraction every 0.05 seconds and writes it to a percentage label and a progress bar. The same
 * coroutine animates a comment text with zero to three trailing dots. The divisor is either a
 * fixed count given to setMaxAssetsNum or, by default, the resource manager's download maximum
 * plus its loading maximum; subclasses can change the numerator by overriding CalculateProgress.
 * OnEnable starts the coroutine only when none is stored, and OnDisable stops it and clears
 * IsOpponentWait.
 */
using UnityEngine;


public class LoadingBase : UIBase {
	[SerializeField]
	private GameObject mainObj;
	[SerializeField]
	private UILabel ParLabel;
	[SerializeField]
	private UIProgressBar LoadingBar;
	[SerializeField]
	protected UILabel LoadTitleLabel;
	[SerializeField]
	protected UILabel LoadTextLabel;
	[SerializeField]
	private UITexture BGTexture;

	/// <summary>
	/// Number of dots appended to the comment on the next tick; it cycles from 0 to 3.
	/// </summary>
	private int loadIndex = 0;
	private string comment = string.Empty;

    /// <summary>
    /// 現在のプログレス表示値
    /// </summary>
    public float CurrentProgress { get; private set; }
    /// <summary>
    /// 進捗度合いの算出を強制固定するかどうか
    /// </summary>
    public bool MaximumValueFixedMode { get; set; }

	protected bool isLabelUpdate = true;

	private Coroutine coroutine = null;

	private int loadAssetsMaxNum = 0;
	/// <summary>
	/// When set, each tick chooses the comment and the visibility of the percentage label by
	/// whether progress has reached 1; OnDisable resets it to false.
	/// </summary>
	public bool IsOpponentWait = false;

	private void Awake ()
    {
        MaximumValueFixedMode = false;
        CurrentProgress = 0f;
    }

	protected virtual void Start ()
	{
		// The default comment is read only when a text label exists, so without one the comment
		// stays empty unless setLoadingComment is called.
		if (LoadTextLabel)
		{
			comment = Wizard.Data.SystemText.Get("System_0001");
		}
		if (ParLabel)
		{
			ParLabel.text = "0％";
		}
		if (mainObj)
		{
			mainObj.SetActive(false);
			// The anchor on the main object is bound to the loading camera of the UI root.
			mainObj.GetComponent<UIAnchor>().uiCamera = UIManager.GetInstance().UIRootLoadingCamera;
		}

		//コーランチン
		OnEnable();
	}

	/// <summary>
	/// 削除(フェードアウト用)
	/// </summary>
	public virtual void fadeOutLoading()
	{
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void closeLoading()
	{
		if (gameObject != null)
		{
			Destroy (gameObject);
		}
	}

	private void OnEnable()
	{
		// Start calls OnEnable a second time after Unity has already called it, so this guard
		// keeps a second animation coroutine from starting.
		if (coroutine == null)
		{
			setParLabelActive(true);
			coroutine = StartCoroutine(lodingAnimation());
		}
	}

	/// <summary>
	/// 無効になった時のイベント。
	/// </summary>
	private void OnDisable()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			// Clearing the handle lets the next enable start a fresh coroutine.
			coroutine = null;
		}
		IsOpponentWait = false;
	}

	/// <summary>
	/// With enable true, the divisor becomes num instead of the resource manager totals; a num of 0
	/// keeps progress at 0.
	/// </summary>
	public void setMaxAssetsNum(bool enable , int num)
	{
		MaximumValueFixedMode = enable;
		loadAssetsMaxNum = num;
	}

	/// <summary>
	/// コメントの設定
	/// </summary>
	/// <param name="comment">Comment.</param>
	public void setLoadingComment(string comment)
	{
		this.comment = comment;
	}

	public void setParLabelActive(bool isactive)
	{
		// SetActive is called only when the state actually changes.
		if (ParLabel && ParLabel.gameObject.activeSelf != isactive)
		{
			ParLabel.gameObject.SetActive(isactive);
		}
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	/// <returns>The animation.</returns>
	public System.Collections.IEnumerator lodingAnimation()
	{
		if (mainObj)
		{
			// The main object stays hidden until the first 0.05 second wait has passed.
			mainObj.SetActive(false);
		}
		var waitTime = new WaitForSeconds(0.05f);

		while (true)
		{
            float max = 0;

            if (MaximumValueFixedMode)
            {
                max = loadAssetsMaxNum;
            }
            else
            {
                max = Cute.Toolbox.ResourcesManager.GetDownloadMaxSize() + Cute.Toolbox.ResourcesManager.GetLoadingMax();
            }
            var cur = CalculateProgress();
            // With cur 30 and max 120 the value is 0.25, shown as "25.0%"; a max of 0 gives 0
            // instead of dividing by zero.
            CurrentProgress = (max != 0) ? (cur / max) : 0;
            // The value is clamped to 1 because the numerator can exceed the divisor.
            if (CurrentProgress > 1)
            {
                CurrentProgress = 1;
            }
			if (ParLabel)
			{
				ParLabel.text = string.Format("{0:f1}%", CurrentProgress * 100);
			}
			if (LoadingBar)
			{
				LoadingBar.value = CurrentProgress;
			}
			var dot = string.Empty;
			for (int i = 0; i < loadIndex; i++)
			{
				dot += ".";
			}
			// If the system text is not available yet, the coroutine waits one frame, then
			// continues to the label update in the same pass.
			if (Wizard.Data.SystemText == null)
			{
				yield return 0;
			}
			if (isLabelUpdate && LoadTextLabel)
			{
				LoadTextLabel.text = comment + dot;
			}
			loadIndex ++;
			// The wrap makes the dots cycle through "", ".", "..", "..." at one step per tick.
			if (loadIndex >= 4)
			{
				loadIndex = 0;
			}

			yield return waitTime;

			// The main object is shown and its anchor enabled after the first wait.
			if (mainObj && !mainObj.activeSelf)
			{
				mainObj.SetActive(true);
				mainObj.GetComponent<UIAnchor>().enabled = true;
			}

            if (IsOpponentWait)
            {
                // At full progress the comment switches to another system text and the percentage
                // is hidden; below full, the default comment and the percentage come back.
                if (CurrentProgress >= 1)
                {
                    setLoadingComment(Wizard.Data.SystemText.Get("Battle_0408"));
                    setParLabelActive(false);
                }
                else
                {
                    setLoadingComment(Wizard.Data.SystemText.Get("System_0001"));
                    setParLabelActive(true);
                }
            }
		}
	}

    /// <summary>
    /// 進捗率を計算する
    /// </summary>
    /// <returns></returns>
    protected virtual float CalculateProgress()
    {
        // By default the numerator is the resource manager's completed loading amount.
        return Cute.Toolbox.ResourcesManager.GetLoadingCompleted();
    }
}
