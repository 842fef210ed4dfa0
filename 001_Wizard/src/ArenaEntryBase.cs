/*
 * Base for an arena entry panel. Once the my-page request has finished, it runs the subclass init
 * hook, wires the entry and resume buttons, and shows one of the two depending on whether the
 * player has joined. Subclasses supply behaviour through the Action/Func fields and
 * EntryDialogCreate. They must fill the headline arrays with EntryBaseInit before
 * UpdateEntryResumeButton runs, because that method reads them. When the player has joined, the
 * headline widgets are dimmed; otherwise their saved colours are restored.
 */
using System.Collections;
using UnityEngine;
using Wizard;
using System;

public abstract class ArenaEntryBase : MonoBehaviour
{
	#region メンバー変数

	[SerializeField]
	protected GameObject ArenaEntryDialog;

	[SerializeField]
	protected UIButton ButtonEntry;

	[SerializeField]
	protected UIButton ButtonResume;

	[SerializeField]
	protected GameObject HeadLineObject;

	/// <summary>
	/// Parallel arrays: entry i of the colour array is the original colour of widget i.
	/// </summary>
	UIWidget[] _headlineWidgetArray;
	Color[] _headlineWidgetDefaultColorArray;

	/// <summary>
	/// The coroutine runs on UIManager rather than on this object, so the handle is kept in order
	/// to stop it in OnDestroy.
	/// </summary>
	Coroutine _initCoroutine;

	protected bool _isFreeEntry = false;
	/// <summary>
	/// Multiplier for the RGB channels when dimming the headline after joining.
	/// </summary>
	const float GLAY_SCALE = 0.33f;

	protected abstract void EntryDialogCreate(GameObject inDialog);

	protected string[] _labelsText;

	protected string _entryDialogTitleText;

	#region Action
	protected Action _initFunc;
	protected Action _resumeFunc;
	/// <summary>
	/// Decides which button UpdateEntryResumeButton shows: true shows Resume, false shows Entry.
	/// </summary>
	protected Func<bool> _isJoinFunc;
	protected Action _freeeEntryFunc;
	#endregion
	#endregion

	#region メソッド
	protected virtual void EntryBaseInit(GameObject costRootObject)
	{
		// GetComponentsInChildren also returns a UIWidget on costRootObject itself.
		_headlineWidgetArray = costRootObject.transform.GetComponentsInChildren<UIWidget>();
		_headlineWidgetDefaultColorArray = new Color[_headlineWidgetArray.Length];
		for (int i = 0; i < _headlineWidgetArray.Length; i++)
		{
			_headlineWidgetDefaultColorArray[i] = _headlineWidgetArray[i].color;
		}
	}

	void OnEnable()
	{
		// Each enable starts a new coroutine and overwrites the stored handle.
		_initCoroutine = UIManager.GetInstance().StartCoroutine(_InitCoroutine());
	}

	void OnDestroy()
	{
		if (_initCoroutine != null)
		{
			UIManager uiManager = UIManager.GetInstance();
			if (uiManager != null)
				uiManager.StopCoroutine(_initCoroutine);
		}
	}


	IEnumerator _InitCoroutine()
	{
		// Polls once per frame until the my-page request flag is set.
		while (MyPageMenu.IsMyPageRequestEnd == false)
		{
			yield return null;
		}

		if (_initFunc != null)
			_initFunc();

		//参加ボタン
		ButtonEntry.onClick.Clear();
		ButtonEntry.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			//無料参加の場合
			if(_isFreeEntry)
			{
				_freeeEntryFunc();
			}
			else
			{
				DialogBase entryDialog = UIManager.GetInstance().CreateDialogClose(false);
				entryDialog.SetSize(DialogBase.Size.M);
				entryDialog.SetTitleLabel(_entryDialogTitleText);

				GameObject childDialogObj = (GameObject)Instantiate(ArenaEntryDialog);

				EntryDialogCreate(childDialogObj);

				ArenaEntryDialogBase entryDialogBase = childDialogObj.GetComponent<ArenaEntryDialogBase>();
				// The child dialog needs ParentDialog to check the dialog scene and to close it.
				entryDialogBase.ParentDialog = entryDialog;

				entryDialog.SetObj(childDialogObj.gameObject);
				//走行ボタンを出さない用
				entryDialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
		}));

		//再開ボタン
		ButtonResume.onClick.Clear();
		ButtonResume.onClick.Add(new EventDelegate(() =>
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			_resumeFunc();
		}));

		UpdateEntryResumeButton();
	}

	protected void UpdateEntryResumeButton()
	{
		// This method is protected so subclasses can call it again after the join state changes.
		bool isJoin = _isJoinFunc();

		ButtonEntry.gameObject.SetActive(!isJoin);
		ButtonResume.gameObject.SetActive(isJoin);

		//参加後ボタン
        if(isJoin)
        {
			for(int i = 0; i < _headlineWidgetArray.Length;i++)
			{
				// The RGB channels are scaled by GLAY_SCALE, so (0.9, 0.6, 0.3) becomes (0.297,
				// 0.198, 0.099).
				_headlineWidgetArray[i].color = new Color(_headlineWidgetDefaultColorArray[i].r * GLAY_SCALE,
																_headlineWidgetDefaultColorArray[i].g * GLAY_SCALE,
																_headlineWidgetDefaultColorArray[i].b * GLAY_SCALE,
																255);
			}
        }
        else
        {
			for (int i = 0; i < _headlineWidgetArray.Length; i++)
			{
				_headlineWidgetArray[i].color = _headlineWidgetDefaultColorArray[i];
			}
        }
	}
	#endregion
}
