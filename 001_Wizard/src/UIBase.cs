/*
 * Base for a screen whose life runs through Unity's Start, Update and OnDestroy. Start marks the
 * screen as started, lets the subclass set itself up, begins waiting for the UI asset bundles and
 * then opens the screen. Two flags gate the rest: Open does nothing before Start, and onMove and
 * Close act only while the screen is open. The asset wait runs as a coroutine and ends in
 * assetBundleEnd, unless resetAssetBaundleSetting stops it first.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面(UIシーン)の基底。UIManagerが作って開き、閉じ、破棄する。
/// 初回はStartでonFirstStart、続いてonOpen。開いている間は毎フレームonMove。
/// </summary>
public class UIBase : MonoBehaviour
{
	/// <summary>開いている間フッターメニューを出すか(onFirstStartで決める)</summary>
	protected bool IsShowFooterMenu;

	private bool _isStarted;
	private bool _isOpen;
	private Coroutine _assetSetting;
	private UIManager.ViewScene _backScene = UIManager.ViewScene.None;

	protected virtual void Start()
	{
		_isStarted = true;
		// onFirstStart runs before Open, so IsShowFooterMenu is already set when Open reads it.
		onFirstStart();
		_assetSetting = StartCoroutine(assetSetting());
		Open();
	}

	protected virtual void Update()
	{
		if (_isOpen)
		{
			onMove();
		}
	}

	protected virtual void OnDestroy()
	{
		_isOpen = false;
	}

	/// <summary>開く。初回はStartから、2回目以降はUIManagerから呼ばれる</summary>
	public void Open()
	{
		// Calls that arrive before Start are dropped, because Start calls Open itself.
		if (!_isStarted)
		{
			return;
		}
		_isOpen = true;
		UIManager manager = UIManager.GetInstance();
		if (manager != null && IsShowFooterMenu)
		{
			manager.ShowFooterMenu(true);
		}
		onOpen();
	}

	/// <summary>閉じる。開いていなければ何もしない</summary>
	public void Close()
	{
		if (!_isOpen)
		{
			return;
		}
		_isOpen = false;
		onClose();
	}

	public void setBackScene(UIManager.ViewScene backScene)
	{
		_backScene = backScene;
	}

	/// <summary>
	/// この画面から出てよいか。出られない時はfalseを返し、出る処理(backupExec)は
	/// 画面側が後で実行する。
	/// </summary>
	public virtual bool IsGetOutOfScene(Action backupExec)
	{
		return true;
	}

	/// <summary>共通背景を使うか</summary>
	public virtual bool IsUseCommonBackground()
	{
		return false;
	}

	/// <summary>UIのアセットバンドルの読み込みを待ち、アトラスを割り当ててassetBundleEndを呼ぶ</summary>
	protected IEnumerator assetSetting()
	{
		UIManager manager = UIManager.GetInstance();
		// With no UIManager, both the loop and the atlas step are skipped and assetBundleEnd runs
		// at once.
		while (manager != null && !manager.getAssetBundleEnd())
		{
			yield return null;
		}
		if (manager != null)
		{
			manager.AttachAtlas(gameObject);
		}
		assetBundleEnd();
	}

	/// <summary>初回のアセット割り当て待ちをやめる</summary>
	protected void resetAssetBaundleSetting()
	{
		if (_assetSetting != null)
		{
			StopCoroutine(_assetSetting);
			_assetSetting = null;
		}
	}

	/// <summary>UIManagerが破棄する直前に呼ぶ</summary>
	public virtual void deleteAction()
	{
	}

	public virtual void onFirstStart()
	{
	}

	protected virtual void onOpen()
	{
	}

	protected virtual void onClose()
	{
	}

	public virtual void onMove()
	{
	}

	public virtual void assetBundleEnd()
	{
	}
}
