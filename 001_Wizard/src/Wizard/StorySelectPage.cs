/*
 * Story section selection screen. On open it requests section data from the server, then either
 * jumps to another scene (a lone leader-select section, or a section remembered in
 * SelectSectionId) or builds a paged set of section buttons. Each section's on/off images are
 * preloaded as one group, then buttons are cloned from a template, six per cloned table, and each
 * table is one page. Pages scroll horizontally by tweening the table parent one cell width per
 * page, driven by drags and the arrow colliders. onClose releases the image group and destroys the
 * tables, so the next open rebuilds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class StorySelectPage : UIBase {
		/// <summary>
		/// Sentinel for SelectSectionId meaning no redirect is pending; the id is reset to this
		/// after every use.
		/// </summary>
		private const int NO_SECTION_ID = -1;
		private const int PROLOGUE_SECTION_ID = 0;
		/// <summary>
		/// Buttons per table, and so per page; the seventh button starts a new table.
		/// </summary>
		private const int MAX_NUM_BTN_IN_TABLE = 6;
		/// <summary>
		/// Threshold on the horizontal drag delta in OnDragPanel; smaller drags do not turn pages.
		/// </summary>
		private const float DRAG_DEGREE = 70.0f;
		private const float MOVE_PAGE_DURATION = 0.2f;

		/// <summary>
		/// Static, so it can be set before this page opens; InitOrRedirect consumes and clears it.
		/// </summary>
		public static int SelectSectionId = NO_SECTION_ID;

		[SerializeField]
		private GameObject _backGroundObj;

		[SerializeField]
		private UIAnchor _backGroundEffectAnchor;

		[SerializeField]
		private UIGrid _sectionTableParent;

		[SerializeField]
		private UIGrid _originalSectionTable;

		[SerializeField]
		private StorySectionBtn _originalSectionBtn;

		[SerializeField]
		private BoxCollider _flickCollider;

		[SerializeField]
		private BoxCollider _leftButton;

		[SerializeField]
		private BoxCollider _rightButton;

		[SerializeField]
		private UIPageIndicator _indicator;

		private List<UIGrid> _sectionTableList = new List<UIGrid>();
		private List<GameObject> _sectionBtnList = new List<GameObject>();
		private List<string> _loadPathList = new List<string>();
		/// <summary>
		/// Local position of the table parent at the first build; page offsets are measured from
		/// it. _isParentFirstPosSaved stops a later rebuild from saving a scrolled position
		/// instead.
		/// </summary>
		private Vector3 _parentFirstPos;
		private int _currentPage;
		/// <summary>
		/// True while a page tween runs; ChangePage refuses new moves until the tween's finish
		/// callback clears it.
		/// </summary>
		private bool _isChangePage;
		private bool _isParentFirstPosSaved;

		public override void onFirstStart() {
			_backGroundObj.SetLayer(LayerMask.NameToLayer("FrontUI"), true);
			// この処理が無いとNGUI標準のWidgetAnchorと併用できない
			_backGroundEffectAnchor.uiCamera = NGUITools.FindCameraForLayer(_backGroundEffectAnchor.gameObject.layer);

		// フッターメニューを表示するかどうか
		IsShowFooterMenu = true;

			base.onFirstStart();
		}

		protected override void onOpen() {
			base.onOpen();

			AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Story;

			var sectionTask = new StorySectionTask();

			// The task result is not inspected; layout or redirect happens once the connect
			// coroutine invokes this callback.
			StartCoroutine(Toolbox.NetworkManager.Connect(sectionTask, result => {
				InitOrRedirect();
			}));
		}

		protected override void onClose() {
			Final();
			base.onClose();
		}

		private void InitOrRedirect() {
			var sectionDataList = Data.StorySection.DataList;

			// 今のところシナリオは１つだけとする
			if (sectionDataList.Count == 1 && sectionDataList[0].IsLeaderSelect) {
				// With exactly one section and that section using leader select, the list is
				// skipped and class selection opens with zero wait.
				AreaSelectUI._selectSectionId = sectionDataList[0].Id;
				ClassSelectionPage.Mode = ClassSelectionPage.eMode.StorySelect;
				GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.STORY;
				UIManager.ChangeViewSceneParam changeViewParam = new UIManager.ChangeViewSceneParam();
				changeViewParam.WaitTime = 0.0f;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, changeViewParam);
				// A pending redirect id is dropped on this path too.
				SelectSectionId = NO_SECTION_ID;

				return;
			}

			StorySectionData redirectSectionData = null;

			if (SelectSectionId != NO_SECTION_ID) {
				// Find returns null when the remembered id is absent from the fresh data, which
				// falls through to a normal Init.
				redirectSectionData = sectionDataList.Find(data => data.Id == SelectSectionId);
				SelectSectionId = NO_SECTION_ID;
			}

			if (redirectSectionData != null) {
				// isRedirect makes the scene change use zero wait time.
				ChangeViewBySectionData(redirectSectionData, true);
			} else {
				Init();
			}
		}

		private void Init() {
			InitTopBar();
			InitFooter();
			InitStorySelect();
		}

		private void Final() {
			// Releases the group LoadImages registered. Only the tables are destroyed explicitly;
			// their buttons go with them as child objects.
			Toolbox.ResourcesManager.RemoveAssetGroup(_loadPathList);
			_loadPathList.Clear();
			foreach (var table in _sectionTableList) {
				Destroy(table.gameObject);
			}
			_sectionTableList.Clear();
			_sectionBtnList.Clear();
		}

		private void InitTopBar() {
			var changeViewParam = new UIManager.ChangeViewSceneParam();
			changeViewParam.MyPageMenuIndex = MyPageMenu.HOME_INDEX;
			changeViewParam.IsCutCardMotion = true;
			var topBar = UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Story_0059"),
																												UIManager.ViewScene.MyPage,
																												false,
																												changeViewParam);
			GameObject gameObj = topBar.gameObject;
			gameObj.layer = LayerMask.NameToLayer("MyPage");  // レイヤー調整
		}
		private void InitFooter() {
			UIManager uiMgr = UIManager.GetInstance();
			uiMgr.setBackScene(gameObject, UIManager.ViewScene.MyPage);
			uiMgr._Footer.UpdateCurrentIndex(MyPageMenu.HOME_INDEX);  // フッター設定
		}

		private void InitStorySelect() {
			if (!_isParentFirstPosSaved) {
				_parentFirstPos = _sectionTableParent.transform.localPosition;
				_isParentFirstPosSaved = true;
			}

			// Drags on the background collider and on every button (see CreateSectionBtn) both
			// route to OnDragPanel.
			UIEventListener.Get(_flickCollider.gameObject).onDrag += OnDragPanel;

			UIEventListener.Get(_rightButton.gameObject).onClick += delegate(GameObject g) {
				NextPage();
			};

			UIEventListener.Get(_leftButton.gameObject).onClick += delegate(GameObject g) {
				PrevPage();
			};

			StartCoroutine(LoadImages(() => {
				SetSectionBtn();
				// The indicator and first page are set only after the buttons exist, because
				// ChangePage validates against the table count; fade-in readiness is reported
				// last.
				_indicator.Init(_sectionTableList.Count, 1);
				ChangePage(1);
				UIManager.GetInstance().OnReadyViewScene(true, null, OnFinishFadeIn);
			}));
		}

		private void OnDragPanel(GameObject obj, Vector2 dir) {
			// Dragging right (positive x) goes back and dragging left goes forward: dir.x 80 calls
			// PrevPage, -80 calls NextPage, and 30 does nothing.
			if (dir.x >= DRAG_DEGREE) {
				PrevPage();
			} else if (dir.x <= -DRAG_DEGREE) {
				NextPage();
			}
		}

		private void NextPage() {
			// The slide sound plays only when ChangePage actually moved.
			if (ChangePage(_currentPage + 1)) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			}
		}

		private void PrevPage() {
			if (ChangePage(_currentPage - 1)) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			}
		}

		/// <summary>
		/// scenario選択画面のページを変更する。
		/// 移動できなかった時はfalseを返す
		/// </summary>
		/// <param name="page">指定するページ</param>
		/// <returns>画面移動が行われたかどうかを返す</returns>
		private bool ChangePage(int page) {
			if (_isChangePage) {
				return false;
			}
			if (!IsValidPage(page)) {
				return false;
			}
			_currentPage = page;
			// Pages are 1-based. Page 1 sits at the saved position and page 3 sits two cell widths
			// left; for example, cellWidth 900 gives an x offset of -1800.
			Vector3 pos = _parentFirstPos + Vector3.left * _sectionTableParent.cellWidth * (page - 1);
			var tweener = TweenPosition.Begin(_sectionTableParent.gameObject, MOVE_PAGE_DURATION, pos);
			// Set before the tween runs; the finish callback below clears it.
			_isChangePage = true;
			tweener.SetOnFinished(() => {
				_isChangePage = false;
			});
			// Arrows show only when a neighbour page exists, so page 1 hides the left arrow and
			// the last page hides the right one.
			_rightButton.gameObject.SetActive(IsValidPage(page + 1));
			_leftButton.gameObject.SetActive(IsValidPage(page - 1));
			_indicator.UpdateIndicator(page);
			return true;
		}

		private bool IsValidPage(int page) {
			// Valid pages are 1 through the table count; with no tables, every page is invalid.
			return _sectionTableList.Count > 0 && (0 < page && page <= _sectionTableList.Count);
		}

		private void ChangeViewBySectionData(StorySectionData inSectionData, bool isRedirect = false) {
			// The prologue section goes to tutorial replay whatever its leader-select flag says.
			if (inSectionData.Id == PROLOGUE_SECTION_ID) {
				OnClickTutorialSectionBtn();
				return;
			}

			// リーダーセレクトのための最低限のプロパティだけを設定
			AreaSelectUI._selectSectionId = inSectionData.Id;
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.STORY;

			var changeViewParam = new UIManager.ChangeViewSceneParam();
			if (isRedirect) {
				// Redirects skip the transition wait.
				changeViewParam.WaitTime = 0.0f;
			}
			if (inSectionData.IsLeaderSelect) {
				// リーダー選択
				ClassSelectionPage.Mode = ClassSelectionPage.eMode.StorySelect;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSelectionPage, changeViewParam);
			} else {
				// エリア選択
				AreaSelectUI._selectCharaId = 0;
				AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Story;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect, changeViewParam);
			}
		}

		private void OnClickTutorialSectionBtn() {
			AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.TutorialReplay;
			AreaSelectUI._selectSectionId = PROLOGUE_SECTION_ID;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect);
		}

		/// <summary>
		/// ステージ選択ボタンの背景に表示する画像を、シナリオデータから読んで事前にロードしておく。
		/// </summary>
		private IEnumerator LoadImages(Action callBack) {
			var sectionList = Data.StorySection.DataList;
			var resMgr = Toolbox.ResourcesManager;

			List<string> assetList = new List<string>();

			// 対象のAssetをすべて抽出しロード
			foreach (var data in sectionList) {
				string imageName = data.ImageName;
				// Each section adds two paths, "<ImageName>_off" and "<ImageName>_on", so n
				// sections give 2n assets in one group load.
				assetList.Add(resMgr.GetAssetTypePath(imageName + "_off", ResourcesManager.AssetLoadPathType.UiStory, false));
				assetList.Add(resMgr.GetAssetTypePath(imageName + "_on", ResourcesManager.AssetLoadPathType.UiStory, false));
			}
			// 共通分一括ロード
			yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList, null, true));
			// ロードしたアセットを保持
			_loadPathList.AddRange(assetList);

			Cute.EventExtension.Call(callBack);
		}

		/// <summary>
		///  ボタンの生成と配置、ボタン脇に表示する画像と名前ラベルにシナリオデータを反映
		/// </summary>
		private void SetSectionBtn() {
			var sectionList = Data.StorySection.DataList;

			// Clearing restarts the six-per-table count at zero; tables are cleared in Final, not
			// here.
			_sectionBtnList.Clear();

			for (int i = 0; i < sectionList.Count; i++) {
				var data = sectionList[i];
				// data is declared inside the loop, so each lambda captures its own section.
				CreateSectionBtn(data, () => {
					ChangeViewBySectionData(data);
				});
			}
			// プレハブ非表示
			_originalSectionBtn.gameObject.SetActive(false);

			// 再配置
			for (int i = 0; i < _sectionTableList.Count; i++) {
				// Each grid lays out its buttons once all buttons are added, and then the parent
				// lays the tables out side by side.
				_sectionTableList[i].Reposition();
			}

			_sectionTableParent.Reposition();
		}

		/// <summary>
		/// ステージ選択ボタンの生成、初期化
		/// </summary>
		/// <param name="sectionData">ボタンが指定するシナリオ情報</param>
		/// <param name="onClickSectionBtn">ボタンタップ時の処理</param>
		private void CreateSectionBtn(StorySectionData sectionData, Action onClickSectionBtn) {
			// A new table is cloned whenever the button count is a multiple of six: buttons 0, 6
			// and 12 each open a table, so 13 sections give tables of 6, 6 and 1.
			if (_sectionBtnList.Count % MAX_NUM_BTN_IN_TABLE == 0) {
				_sectionTableList.Add(NGUITools.AddChild(_sectionTableParent.gameObject,
				                                        _originalSectionTable.gameObject).GetComponent<UIGrid>());
			}
			// Buttons always go into the most recently added table.
			var btnObj = NGUITools.AddChild(_sectionTableList[_sectionTableList.Count - 1].gameObject,
																			_originalSectionBtn.gameObject);

			var sectionBtn = btnObj.GetComponent<StorySectionBtn>();
			sectionBtn.SetData(sectionData, onClickSectionBtn);

			_sectionBtnList.Add(btnObj);

			// Buttons get the drag handler too, so flicking across a button still turns pages.
			UIEventListener.Get(btnObj.gameObject).onDrag += OnDragPanel;
		}

		/// <summary>
		/// 画面遷移後に呼ばれる処理
		/// </summary>
		private void OnFinishFadeIn() {
			// The chapter-clear dialog shows once because the static flag is cleared here; closing
			// the dialog runs AreaSelectUI's deck confirmation check.
			if (AreaSelectUI._isReqChapterClearPopup) {
				// エリア選択へ遷移した時に終章クリアポップを映すフラグが立っていたら表示
				SystemText systemText = Data.SystemText;

				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				dialog.SetTitleLabel(systemText.Get("Common_0021"));								// タイトル
				dialog.SetButtonText(systemText.Get("Common_0004"));
				dialog.SetText(systemText.Get(AreaSelectUI._chapterClearTextID), false);						// テキスト
				dialog.OnClose = () => {
					AreaSelectUI.CheckPreBuildDeckConfirmDialog();
				};
				AreaSelectUI._isReqChapterClearPopup = false;
			}
		}
	}
}
