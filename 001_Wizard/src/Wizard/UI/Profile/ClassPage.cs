/*
 * Builds the class section of the profile page. Eight class entries, for class ids 1 to 8, are
 * cloned from a hidden template, and three page callbacks are registered. Activation and removal
 * move the page panel to the active or inactive depth and fade it in or out. A class change fades
 * the previous entry out and the new one in, refreshes its level, win count and experience, and
 * points the skin-change button at it. Init starts loading each class's level icon and profile
 * texture with the main script locked until they arrive, and Final waits until every skin
 * selection reset has finished.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UI.Profile
{
	public class ClassPage : Page
	{
		[SerializeField]
		private UIPanel _panel;

		[SerializeField]
		private TweenAlpha _tweenAlpha;

		[SerializeField]
		private GameObject _obj_skinChangeBtn;

		[SerializeField]
		private UILabel _label_skinChangeBtn;

		[SerializeField]
		private UILabel _label_headline_nextExp;

		[SerializeField]
		private UILabel _label_nextExp;

		[SerializeField]
		private UISprite _sprite_expGauge;

        [SerializeField]
        private UILabel _label_headline_winNum;

        [SerializeField]
		private UILabel _label_winNum;

		[SerializeField]
		private GameObject _obj_itemListRoot;

		[SerializeField]
		private GameObject _partsClassPageItem;

		private ProfileUI _mainScript;

		/// <summary>
		/// Class entries keyed by class id 1 to 8, filled once in Create. Every later method
		/// iterates over or indexes it.
		/// </summary>
		private Dictionary<int, ClassPageItem> _itemDict = new Dictionary<int, ClassPageItem>();

		private void Awake()
		{
			// Hides the template so only the clones made in Create appear.
			this._partsClassPageItem.SetActive(false);
		}

		public void Create(ProfileUI mainScript)
		{
			this._mainScript = mainScript;
			SystemText systemText = Data.SystemText;
			this._label_headline_nextExp.text = systemText.Get("Battle_0205");
			this._label_headline_winNum.text = systemText.Get("Profile_0027");
			this._label_skinChangeBtn.text = systemText.Get("Profile_0028");

			// Class ids run from 1 to 8, and each clone is renamed, for example to
			// "Class_3(Clone)".
			for (int i = 1; i < 9; i++)
			{
				ClassPageItem component = NGUITools.AddChild(this._obj_itemListRoot, this._partsClassPageItem).GetComponent<ClassPageItem>();

				component.Create(this._mainScript, i);
				component.gameObject.SetActive(true);

				this._itemDict.Add(i, component);
				component.name = "Class_" + i + "(Clone)";
			}

			base.gameObject.SetActive(true);
			Page.DelegatePage existedDelegatePage = delegate(bool isAnimate, int beforeClassId, int afterClassId)
			{
				this._panel.depth = this._mainScript._activePanelDepth;
				this._mainScript.StartTweenAlpha(this._tweenAlpha, true, isAnimate);
            };
			Page.DelegatePage removedDelegatePage = delegate(bool isAnimate, int beforeClassId, int afterClassId)
			{
				this._panel.depth = this._mainScript._inactivePanelDepth;
				this._mainScript.StartTweenAlpha(this._tweenAlpha, false, isAnimate);
            };
			Page.DelegatePage onChangeClassId = delegate(bool isAnimate, int beforeClassId, int afterClassId)
			{
				// The ContainsKey checks skip any before or after id that has no entry.
				if (this._itemDict.ContainsKey(beforeClassId))
				{
					ClassPageItem classPageItem = this._itemDict[beforeClassId];
					// Entries are set one depth below the main script's active or inactive panel
					// depth.
					classPageItem.SetPanelDepth(this._mainScript._inactivePanelDepth - 1);
					this._mainScript.StartTweenAlpha(classPageItem._tweenAlpha, false, isAnimate);
				}

				if (this._itemDict.ContainsKey(afterClassId))
				{
					this._mainScript._classWinNumList.ActiveOnlyClass(afterClassId);
					this.SetClassInfo(afterClassId);

					ClassPageItem classPageItem2 = this._itemDict[afterClassId];
					classPageItem2.SetPanelDepth(this._mainScript._activePanelDepth - 1);
					this._mainScript.StartTweenAlpha(classPageItem2._tweenAlpha, true, isAnimate);

					classPageItem2.Display();

					// Assigning with = replaces the previous handler, so the button acts only for
					// the newly shown entry.
					UIEventListener.Get(this._obj_skinChangeBtn).onClick = new UIEventListener.VoidDelegate(classPageItem2.OnClickChangeSkinBtn);
				}
            };
			base.SetCallback(existedDelegatePage, removedDelegatePage, onChangeClassId);
		}

		public void Init()
		{
			ResourcesManager resourcesManager = Toolbox.ResourcesManager;
			List<string> list = new List<string>();

			foreach (int current in this._itemDict.Keys)
			{
				ClassCharacterMasterData classCharacterMasterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(current, true);

				// Icon paths use the two-digit class id, for example "03"; profile paths use the
				// skin's texture name from GetCharaTexName.
				list.Add(resourcesManager.GetAssetTypePath(current.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, false));
				list.Add(resourcesManager.GetAssetTypePath(ClassPage.GetCharaTexName((classCharacterMasterData.skin_id)), ResourcesManager.AssetLoadPathType.ClassCharaProfile, false));
			}

			// The main script stays locked until the completion callback has applied every texture
			// and calls Unlock.
			this._mainScript.Lock();
			this._mainScript.AddToLoadList(list);
			resourcesManager.StartCoroutine_LoadAssetGroupAsync(list, delegate
			{
				foreach (int current in this._itemDict.Keys)
				{
					ClassPageItem classPageItem = this._itemDict[current];
					ClassCharacterMasterData classCharacterMasterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(current, true);
					classPageItem.SetClassInfo(classCharacterMasterData);
					classPageItem.SetClassLevelBaseTexture(resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(current.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaIconLevel, true), true, false) as Texture);
					classPageItem.SetCharaTexture(resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(ClassPage.GetCharaTexName(classCharacterMasterData.skin_id), ResourcesManager.AssetLoadPathType.ClassCharaProfile, true), true, false) as Texture);
				}

				this._mainScript.Unlock();
            }, true);

			// Runs right after the load is started, without waiting for its callback: each entry
			// is initialized and hidden at once, without animation.
			foreach (ClassPageItem current in this._itemDict.Values)
			{
				current.Init();
				this._mainScript.StartTweenAlpha(current._tweenAlpha, false, false);
			}
		}

		private void SetClassInfo(int classId)
		{
			UIManager.CharaExps classCharaExps = UIManager.GetInstance().GetClassCharaExps(classId);
			this._itemDict[classId].SetClassLevelLabel(classCharaExps.ClassLv.ToString());

			ClassCharaPrm classPrm = GameMgr.GetIns().GetDataMgr().GetClassPrm(classId);
            this._label_winNum.text = classPrm.GetClassCharaWin().ToString();

			// fillAmount takes the fraction of the current level already earned; the label shows
			// the experience still required to level up.
			this._sprite_expGauge.fillAmount = classCharaExps.ExpRatioInCurrentLv;
			this._label_nextExp.text = classCharaExps.ExpRequiredInLvUp.ToString();
		}

		public static string GetCharaTexName(int skinId)
		{
			// For example, skin id 5 gives "class_05_profile".
			return "class_" + skinId.ToString("00") + "_profile";
		}

		public IEnumerator Final()
		{
			// Starts a reset on every entry's skin selection, then yields each frame until none
			// reports IsDuringReset.
			this.ResetImageSelection();
			while (this.IsDuringResetImageSelection())
			{
				yield return null;
			}
		}

		private void ResetImageSelection()
		{
			foreach (ClassPageItem current in this._itemDict.Values)
			{
				// The reset coroutines run on UIManager rather than on this page.
				UIManager.GetInstance().StartCoroutine(current.SkinSelection.Reset());
			}
		}

		private bool IsDuringResetImageSelection()
		{
			foreach (ClassPageItem current in this._itemDict.Values)
			{
				if (current.SkinSelection.IsDuringReset)
				{
					return true;
				}
			}
			return false;
		}
	}
}
