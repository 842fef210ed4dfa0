/*
 * Shows one class's profile page and lets the player change that class's leader skin. Create must
 * run first: it stores the class id, records both character textures, and builds a hidden skin
 * selection from the serialized template. Init fills that selection with the class's usable,
 * acquired skins and opens it on the current skin's page. Confirming a different skin in the
 * dialog sends an update request. On success the two character textures swap roles, the new
 * profile texture and voice load, and the old assets are released once the fade-out has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.UI.Dialog.ImageSelection;

namespace Wizard.UI.Profile
{
public class ClassPageItem : MonoBehaviour {
	public ImageSelection SkinSelection { get; set; }

	[SerializeField] private UIPanel _panel;
	[SerializeField] public TweenAlpha _tweenAlpha;
	[SerializeField] private UITexture _tex_chara1;
	[SerializeField] private UITexture _tex_chara2;
	[SerializeField] private ClassInfoParts _classInfo;
	[SerializeField] private UITexture _tex_classLevelBase;
	[SerializeField] private UILabel _label_classLevel;
	[SerializeField] private ImageSelection _partsSkinSelection;

	private ProfileUI _mainScript;
	private int _classId;
	private ClassCharacterMasterData _charaPrm;

	private bool _isChangingSkin;
	private string _loadedVoicePath;

	/// <summary>
	/// Pairs a UITexture with the depth captured in Create. Only Texture changes later, when main
	/// and sub swap, so Depth stays tied to the original slot.
	/// </summary>
	private class CharaTexture {
		public UITexture Texture { get; set; }
		public int Depth { get; private set; }
		public CharaTexture(UITexture texture, int depth) {
			Texture = texture;
			Depth = depth;
		}
	}

	private CharaTexture _charaTextureMain;
	private CharaTexture _charaTextureSub;

	public void Create(ProfileUI mainScript, int classId) {
		_mainScript = mainScript;
		_classId = classId;
		
		_charaTextureMain = new CharaTexture(_tex_chara1, _tex_chara1.depth);
		_charaTextureSub = new CharaTexture(_tex_chara2, _tex_chara2.depth);

		// The template is cloned as a child of this object, so the page owns its selection. It
		// stays hidden until the dialog shows it.
		this.SkinSelection = NGUITools.AddChild(this.gameObject, this._partsSkinSelection.gameObject).GetComponent<ImageSelection>();
		this.SkinSelection.Create(0);
		this.SkinSelection.gameObject.SetActive(false);
	}

	public void Init() {
		this._charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(this._classId, true);

		var resMgr = Cute.Toolbox.ResourcesManager;
		for (int i = 0; i < Data.Master.ClassCharacterList.Count; ++i) {
			var prm = Data.Master.ClassCharacterList[i];
			// Only usable, acquired skins of this class get entries, keyed by the skin id as text
			// (skin 301 becomes key "301").
			if (!prm.is_usable || prm.class_id != this._classId) {
				continue;
			}
			if (!prm.IsAcquired) {
				continue;
			}
			int skinID = prm.skin_id;
			string texKey = skinID.ToString();
			Cute.ResourcesManager.AssetLoadPathType texType = Cute.ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail;

			// prm is declared inside the loop, so each lambda captures its own record. The
			// selection can read and clear that skin's new flag later rather than getting a fixed
			// value.
			this.SkinSelection.AddItem(texKey, null, true, () => prm.IsNew,
				resMgr.GetAssetTypePath(texKey, texType, false), resMgr.GetAssetTypePath(texKey, texType, true),
				false, prm.chara_name, null, () => prm.UnsetNew());
		}

		// Selects the current skin's key and opens the page that contains it.
		int pageIdx = this.SkinSelection.SelectItemWithKey(this._charaPrm.skin_id.ToString());
		this.SkinSelection.SetDisplayPage(pageIdx);
		this.SkinSelection.LoadDisplayPage();
	}

	public void Display() {
		this._mainScript.StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), true, false);
		this._mainScript.StartTweenAlpha(this._charaTextureSub.Texture.gameObject.GetComponent<TweenAlpha>(), false, false);
	}

	public void SetPanelDepth(int depth) {
		this._panel.depth = depth;
	}

	public void SetCharaTexture(Texture texture) {
		this._charaTextureMain.Texture.mainTexture = texture;
	}

	public void SetClassInfo(ClassCharacterMasterData charaPrm) {
		this._classInfo.InitByCharaPrm(charaPrm);
	}

	public void SetClassLevelBaseTexture(Texture texture) {
		this._tex_classLevelBase.mainTexture = texture;
	}

	public void SetClassLevelLabel(string text) {
		this._label_classLevel.text = text;
	}

	public void OnClickChangeSkinBtn(GameObject g) {
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		// Cleared on each opening, so the close handler resets the selection unless a request is
		// sent from this dialog.
		this._isChangingSkin = false;
		var dialog = DialogBase.CreateImageSelectionDialog(this.SkinSelection, "Profile_0029", DialogBase.Size.L);
		dialog.onPushButton1 += () => {
			string selectedKey = this.SkinSelection.GetSelectedItemKey();
			int skinId;
			// A request goes out only when the selected key parses to an int different from the
			// current skin. An empty key, a non-numeric key or the same skin sends nothing, and
			// closing the dialog restores the selection.
			if (!string.IsNullOrEmpty(selectedKey) && int.TryParse(selectedKey, out skinId) && this._charaPrm.skin_id != skinId) {
				var task = new LeaderSkinUpdateTask();
				task.SetParameter(this._classId, skinId);
				this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, this.OnSuccess_ChangeSkin, null, this.OnError_ChangeSkin, true, false, true));
				// Tells the close handler to leave the selection alone. The success and error
				// handlers each reset it themselves.
				this._isChangingSkin = true;
			}
		};
		dialog.OnClose += () => {
			if (!this._isChangingSkin) {
				this.OnCloseSkinSelection();
			}
		};
	}

	/// <summary>
	/// Points the selection back at the current skin's page and unloads every other page, so only
	/// the displayed page stays loaded.
	/// </summary>
	private void OnCloseSkinSelection() {
		int pageIdx = this.SkinSelection.SelectItemWithKey(this._charaPrm.skin_id.ToString());
		this.SkinSelection.SetDisplayPage(pageIdx);
		this.SkinSelection.UnloadAllPageExceptDisplayPage();
		this.SkinSelection.LoadDisplayPage();
	}

	private void OnSuccess_ChangeSkin(Cute.NetworkTask.ResultCode code) {
		this._isChangingSkin = false;
		UIManager.GetInstance().createInSceneCenterLoading(false, true, true, null);
		// The returned fade duration delays the asset cleanup below until the outgoing texture has
		// faded.
		float duration = this._mainScript.StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), false, true);

		var resMgr = Cute.Toolbox.ResourcesManager;
		// Captured before the new cue sheet path overwrites the field further down.
		string unloadVoicePath = this._loadedVoicePath;
		this._loadedVoicePath = null;
		int oldSkinId = this._charaPrm.skin_id;
		var delayMethod = Timer.DelayMethod(duration, () => {
			var removeAssetPath = new List<string>();
			// The comparison uses the parameters reloaded below. The old profile texture is
			// released only when the skin id really changed.
			if (oldSkinId != this._charaPrm.skin_id) {
				removeAssetPath.Add(resMgr.GetAssetTypePath(ClassPage.GetCharaTexName(oldSkinId), Cute.ResourcesManager.AssetLoadPathType.ClassCharaProfile, false));
			}
			// The old voice is released unless the new skin resolves to the same cue sheet path.
			// For example, if both skins map to one path, nothing is removed.
			if (unloadVoicePath != null && unloadVoicePath != this._loadedVoicePath) {
				removeAssetPath.Add(unloadVoicePath);
			}
			if (removeAssetPath.Count > 0) {
				resMgr.RemoveAssetGroup(removeAssetPath);
				this._mainScript.RemoveFromLoadList(removeAssetPath);
			}
		});
		UIManager.GetInstance().StartCoroutine(delayMethod);

		// Main and sub swap, so the new image fills the texture that was hidden while the old one
		// fades out.
		var tmpTexture = this._charaTextureMain.Texture;
		this._charaTextureMain.Texture = this._charaTextureSub.Texture;
		this._charaTextureSub.Texture = tmpTexture;

		this._charaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(this._classId, true);
		int skinId = this._charaPrm.skin_id;
		string charaTex = ClassPage.GetCharaTexName(skinId);
		this._loadedVoicePath = Voice.GetEmotionCueSheet(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId);

		var assetPathList = new List<string>();
		assetPathList.Add(resMgr.GetAssetTypePath(charaTex, Cute.ResourcesManager.AssetLoadPathType.ClassCharaProfile, false));
		assetPathList.Add(this._loadedVoicePath);

		// The new texture and the class info are applied only after both assets finish loading,
		// and the voice plays at that point.
		resMgr.StartCoroutine_LoadAssetGroupAsync(assetPathList, () => {
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			this.SetClassInfo(this._charaPrm);
			this.SetCharaTexture(resMgr.LoadObject(resMgr.GetAssetTypePath(charaTex, Cute.ResourcesManager.AssetLoadPathType.ClassCharaProfile, true), true, false) as Texture);
			this._mainScript.StartTweenAlpha(this._charaTextureMain.Texture.gameObject.GetComponent<TweenAlpha>(), true, true);
			GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId, null);
		}, true);
		// Registers the new paths with the owner, matching RemoveFromLoadList in the delayed
		// cleanup.
		this._mainScript.AddToLoadList(assetPathList);

		// The selection resets at once, without waiting for the asset load.
		this.OnCloseSkinSelection();
	}

	private void OnError_ChangeSkin(int code) {
		this._isChangingSkin = false;
		this.OnCloseSkinSelection();
	}
}
}
