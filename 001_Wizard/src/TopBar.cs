/*
 * Builds and drives the screen's top bar. Create clones a prefab, or makes an empty child when
 * there is none, adds a TopBar if one is missing, and calls BuildParts, which fills every
 * serialized reference that is still null with a bare child object. Create then sets the title,
 * shows or hides the money labels and crystal button together, writes the current rupy and crystal
 * counts, and hides the name window. The back button either runs a given event or returns to a
 * scene through UIManager once the current screen's UIBase allows leaving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// 画面上部のバー。タイトル、戻るボタン、ルピとクリスタルの所持数、名前ウィンドウ。
/// 戻るボタンは設定されたシーンへUIManagerで画面を切り替える。
/// </summary>
public class TopBar : MonoBehaviour
{
	[SerializeField] private GameObject _titleObject;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UIButton _backButton;
	[SerializeField] private UILabel _backButtonLabel;
	[SerializeField] private UILabel _rupyLabel;
	[SerializeField] private UILabel _crystalLabel;
	[SerializeField] private UIButton _buyCrystalButton;
	[SerializeField] private GameObject _nameWindowObject;
	[SerializeField] private GameObject _nameWindowBg;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UITexture _emblemTexture;
	[SerializeField] private UITexture _rankTexture;
	[SerializeField] private GameObject _battlePointObject;
	[SerializeField] private UILabel _battlePointLabel;
	[SerializeField] private UISprite _masterPointIcon;

	private Vector3 _titleDefaultPos;
	private Vector3 _backButtonDefaultPos;

	public GameObject TitleObject { get { return _titleObject; } }
	public UIButton BackButton { get { return _backButton; } }
	public UILabel BackButtonLabel { get { return _backButtonLabel; } }
	public UILabel RupyLabel { get { return _rupyLabel; } }
	/// <summary>
	/// These lower-case duplicates return the same fields as RupyLabel and CrystalLabel.
	/// </summary>
	public UILabel rupyLabel { get { return _rupyLabel; } }
	public UILabel CrystalLabel { get { return _crystalLabel; } }
	public UILabel crystalLabel { get { return _crystalLabel; } }
	public UIButton BuyCrystalButton { get { return _buyCrystalButton; } }
	public GameObject NameWindowObject { get { return _nameWindowObject; } }
	public GameObject NameWindowBg { get { return _nameWindowBg; } }
	public UILabel NameLabel { get { return _nameLabel; } }
	public UITexture EmblemTexture { get { return _emblemTexture; } }
	public UITexture RankTexture { get { return _rankTexture; } }

	/// <summary>
	/// 上部バーを作る。元になるプレハブがあればそれを複製し、足りない部品はここで作る。
	/// </summary>
	public static TopBar Create(NguiObjs original, GameObject parent, string title, bool moneyDraw)
	{
		GameObject obj = original != null ? NGUITools.AddChild(parent, original.gameObject) : NGUITools.AddChild(parent);
		obj.name = "TopBar";
		TopBar topBar = NGUITools.AddMissingComponent<TopBar>(obj);
		// BuildParts must run before the title and labels are set, because without a prefab those
		// fields are still null.
		topBar.BuildParts();
		topBar.SetTitleLabel(title);
		topBar._rupyLabel.gameObject.SetActive(moneyDraw);
		topBar._crystalLabel.gameObject.SetActive(moneyDraw);
		topBar._buyCrystalButton.gameObject.SetActive(moneyDraw);
		// The counts are read once here; nothing in this class updates them afterwards.
		topBar._rupyLabel.text = PlayerStaticData.UserRupyCount.ToString();
		topBar._crystalLabel.text = PlayerStaticData.UserCrystalCount.ToString();
		topBar._nameWindowObject.SetActive(false);
		return topBar;
	}

	private void BuildParts()
	{
		// A part is created only when its reference is null, so a prefab's parts are kept and only
		// the gaps are filled, with bare components that have no sprites or layout.
		if (_titleObject == null)
		{
			_titleObject = NGUITools.AddChild(gameObject);
			_titleObject.name = "Title";
		}
		if (_titleLabel == null)
		{
			_titleLabel = AddLabel(_titleObject, "TitleLabel");
		}
		if (_backButton == null)
		{
			GameObject back = NGUITools.AddChild(gameObject);
			back.name = "BackButton";
			_backButton = back.AddComponent<UIButton>();
		}
		if (_backButtonLabel == null)
		{
			_backButtonLabel = AddLabel(_backButton.gameObject, "Label");
		}
		if (_rupyLabel == null)
		{
			_rupyLabel = AddLabel(gameObject, "RupyLabel");
		}
		if (_crystalLabel == null)
		{
			_crystalLabel = AddLabel(gameObject, "CrystalLabel");
		}
		if (_buyCrystalButton == null)
		{
			GameObject buy = NGUITools.AddChild(gameObject);
			buy.name = "BuyCrystalButton";
			_buyCrystalButton = buy.AddComponent<UIButton>();
			// Only a buy button created here gets this click handler; a prefab's button keeps
			// whatever handlers it already has.
			EventDelegate.Add(_buyCrystalButton.onClick, () => UIManager.GetInstance().createBuyCrystal());
		}
		if (_nameWindowObject == null)
		{
			_nameWindowObject = NGUITools.AddChild(gameObject);
			_nameWindowObject.name = "NameWindow";
		}
		if (_nameWindowBg == null)
		{
			_nameWindowBg = NGUITools.AddChild(_nameWindowObject);
			_nameWindowBg.name = "Bg";
		}
		if (_nameLabel == null)
		{
			_nameLabel = AddLabel(_nameWindowObject, "NameLabel");
		}
		if (_emblemTexture == null)
		{
			_emblemTexture = NGUITools.AddChild(_nameWindowObject).AddComponent<UITexture>();
		}
		if (_rankTexture == null)
		{
			_rankTexture = NGUITools.AddChild(_nameWindowObject).AddComponent<UITexture>();
		}
		if (_battlePointObject == null)
		{
			_battlePointObject = NGUITools.AddChild(_nameWindowObject);
			_battlePointObject.name = "BattlePoint";
		}
		if (_battlePointLabel == null)
		{
			_battlePointLabel = AddLabel(_battlePointObject, "Label");
		}
		if (_masterPointIcon == null)
		{
			_masterPointIcon = NGUITools.AddChild(_battlePointObject).AddComponent<UISprite>();
		}
		// The default positions are captured after building, and RestorePosition moves the title
		// and back button back to them.
		_titleDefaultPos = _titleObject.transform.localPosition;
		_backButtonDefaultPos = _backButton.transform.localPosition;
	}

	private static UILabel AddLabel(GameObject parent, string name)
	{
		UILabel label = NGUITools.AddChild(parent).AddComponent<UILabel>();
		label.name = name;
		return label;
	}

	public void SetTitleLabel(string title)
	{
		_titleLabel.text = title;
	}

	public void SetTitleLabelWidth(int width)
	{
		_titleLabel.width = width;
	}

	/// <summary>
	/// 戻るボタンの処理を設定する。evがあればそれだけを実行し、無ければ
	/// uiObjの画面から出てよいかを確かめてbackSceneへ切り替える。
	/// </summary>
	public void SetBackButtonEvent(GameObject uiObj, UIManager.ViewScene backScene, EventDelegate ev = null)
	{
		// Clearing first makes each call replace the handler instead of adding another one.
		_backButton.onClick.Clear();
		if (ev != null)
		{
			_backButton.onClick.Add(ev);
			return;
		}
		EventDelegate.Add(_backButton.onClick, () => GoBack(uiObj, backScene));
	}

	private void GoBack(GameObject uiObj, UIManager.ViewScene backScene)
	{
		// ViewScene.None makes the button do nothing.
		if (backScene == UIManager.ViewScene.None)
		{
			return;
		}
		UIManager manager = UIManager.GetInstance();
		Action exec = () =>
		{
			UIManager.ChangeViewSceneParam param;
			// param keeps its default value when the current scene has no stored entry, and it is
			// read before RemoveNowSceneBackButtonParameter is called.
			manager.TopBarBackParameterDict.TryGetValue(manager.GetCurrentScene(), out param);
			manager.RemoveNowSceneBackButtonParameter();
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL_TRANS);
			manager.ChangeViewScene(backScene, param);
		};
		UIBase ui = uiObj != null ? uiObj.GetComponent<UIBase>() : null;
		// With no UIBase the switch runs at once; otherwise IsGetOutOfScene receives exec, and
		// only a true result runs it here.
		if (ui == null || ui.IsGetOutOfScene(exec))
		{
			exec();
		}
	}

	public void SetBackButtonActive(bool active)
	{
		_backButton.gameObject.SetActive(active);
	}

	public void SetBackButtonEnable(bool isEnable = true)
	{
		_backButton.isEnabled = isEnable;
	}

	/// <summary>タイトルと戻るボタンの代わりに名前ウィンドウを出す</summary>
	public void ChangeNameWindowMode()
	{
		_titleObject.SetActive(false);
		_backButton.gameObject.SetActive(false);
		_nameWindowObject.SetActive(true);
	}

	/// <summary>タイトルと戻るボタンを元の位置で表示し直す</summary>
	public void RestorePosition()
	{
		// The title is shown again but the back button is not, so after ChangeNameWindowMode the
		// button stays hidden until SetBackButtonActive(true) is called, and the name window also
		// stays visible.
		_titleObject.SetActive(true);
		_titleObject.transform.localPosition = _titleDefaultPos;
		_backButton.transform.localPosition = _backButtonDefaultPos;
	}

	public void SetActiveBattlePoint(bool active)
	{
		_battlePointObject.SetActive(active);
	}

	/// <summary>バトルポイント(マスター帯はマスターポイント)を表示する</summary>
	public void SetBattlePoint(long point, bool isMaster)
	{
		_battlePointLabel.text = point.ToString();
		// The label shows the raw number either way, and the master icon appears only when
		// isMaster is true.
		_masterPointIcon.gameObject.SetActive(isMaster);
	}
}
