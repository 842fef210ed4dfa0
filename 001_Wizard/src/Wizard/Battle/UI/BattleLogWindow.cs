/*
 * Drives the in-battle log window, a four-page viewer (battle, card plays, destruction,
 * information) that opens with a fade and slide and pages through its tabs by arrow buttons or
 * horizontal drags. Show picks the starting tab and page; both paging paths go through ChangePage,
 * which wraps the index, casts it to BattleLogType and hands it to ChangeLogType and
 * SetActiveLogType to swap the visible panel and radio icons. The page index and the log type
 * share one numbering, the enum ordinal. When watching a battle, only three pages are created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.UI
{
	public class BattleLogWindow : MonoBehaviour
	{    // 横ドラッグ時の角度
		/// <summary>
		/// Compared with the x part of the normalized drag delta; 0.8 means a move within about 37
		/// degrees of horizontal.
		/// </summary>
		private const float FLICK_ANGLE_LIMIT_X_NORMALIZE = 0.8f;

        // ドラッグで戦闘ログを動かす角度
        private const float DRAG_DEGREE = 70.0f;

        // 横ドラッグしたときに再びドラッグするまでの時間
        private const float DELAY_LOG_CHANGE_DRAG = 0.2f;

		/// <summary>
		/// Resting local position of the main panel; Show starts its slide-in from 5 units below
		/// this.
		/// </summary>
		private static readonly Vector3 WINDOW_POS = new Vector3(360.0f, 0.0f, 0.0f);
		private const int LOG_PAGE_NUM = 4;

		// ---------------- UI ---------------

		[SerializeField]
		public UIPanel _mainPanel;

		[SerializeField]
		public UILabel _mainPanelTitle;

		[SerializeField]
		public GameObject _backSprite;

		[SerializeField]
		public GameObject _battleTab;

		[SerializeField]
		public GameObject _destructionTab;

		[SerializeField]
		public GameObject _playCardLogTab;

		[SerializeField]
		public BattleLogTabInformation _informationTab;

		[SerializeField]
		public GameObject _pDestLog;

		[SerializeField]
		public GameObject _eDestLog;

		[SerializeField]
		public GameObject _pPlayCardLog;

		[SerializeField]
		public GameObject _ePlayCardLog;

		[SerializeField]
		public UIButton _closeButton;

		[SerializeField]
		public UIButton _leftArrow;

		[SerializeField]
		public UIButton _rightArrow;

		[SerializeField]
		public UIButton _BG;

		[SerializeField]
		public UISprite _line;

		[SerializeField]
		private UIGrid _radioIconGrid;

		[SerializeField]
		private UISprite _radioIconOriginal;

		/// <summary>
		/// One icon per page, built in Awake; index i lights for the tab whose BattleLogType
		/// ordinal is i.
		/// </summary>
		private List<UISprite> _radioIcons = new List<UISprite>();

		public BattleLogTabBattle LogBattle;
		public BattleLogTabCardLogManager LogDestruction;
		public BattleLogTabCardLogManager PlayCardLog;
		/// <summary>
		/// Invisible close dialog made by Show so the generic dialog close flow also hides this
		/// log; Hide destroys it.
		/// </summary>
		private DialogBase _dummyDialog;
		/// <summary>
		/// Page index, kept equal to the ordinal of the shown BattleLogType.
		/// </summary>
		private int _currentPage;
		private BattleLogType _battleLogType;

		private bool _isBattleLogChangeNow;

		private Vector3 _touchPoint;

		private DRAG_DIRECTION _dragDirection;

		private int LogPageNum
		{
			get;
			set;
		}

		private void Awake()
		{
			bool isWatch = GameMgr.GetIns ().IsWatchBattle;
			// Spectators get 3 pages, players 4; paging wraps at this count.
			this.LogPageNum = isWatch ? LOG_PAGE_NUM - 1 : LOG_PAGE_NUM;

			this._mainPanel.transform.localPosition = WINDOW_POS;

			// コンポーネント取得
			this.LogBattle = this._battleTab.GetComponent<BattleLogTabBattle>();
			this.LogDestruction = this._destructionTab.GetComponent<BattleLogTabCardLogManager>();
			this.PlayCardLog = this._playCardLogTab.GetComponent<BattleLogTabCardLogManager>();
			this.LogDestruction.SetUp (this, BattleLogType.Destruction);
			this.PlayCardLog.SetUp (this, BattleLogType.PlayCardLog);
			this._informationTab.SetUp(this);

			// 非アクティブにしておく
			this.SetInActiveAllLog();

			// Icons are cloned from the template so their count follows LogPageNum.
			for (int i = 0; i < this.LogPageNum; i++)
			{
				UISprite radioIcon = Instantiate(this._radioIconOriginal);
				this._radioIcons.Add(radioIcon);
				this._radioIconGrid.AddChild(radioIcon.transform);
				radioIcon.transform.localScale = Vector3.one;
			}
		}

    private void Start ()
		{
			UIManager.GetInstance().AttachAtlas(this.gameObject);

			// Close button and background tap both hide the log through the manager.
			this._closeButton.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
			this._BG.onClick.Add(new EventDelegate(BattleLogManager.GetInstance().HideLog));
			this._leftArrow.onClick.Add(new EventDelegate(()=>{
				this.PreviousPage();
			}));
			this._rightArrow.onClick.Add(new EventDelegate(()=>{
				this.NextPage();
			}));
		}

		public void LogOnDragStart(GameObject go)
		{
			this._dragDirection = DRAG_DIRECTION.NONE;
			_isBattleLogChangeNow = false;
		}

		/// <summary>
		/// Per-event gesture filter: the first steep move of a drag locks it as vertical and is
		/// ignored until LogOnDragStart resets it. Otherwise a delta over 70 in x flips a page.
		/// Example: (100, 20) has normalized x about 0.98 and 100 &gt; 70, so it goes to the
		/// previous page; (30, 5) passes the angle test but is too short, so nothing happens and
		/// the direction stays NONE.
		/// </summary>
		public void LogOnDrag(GameObject go, Vector2 delta)
		{
			if (_dragDirection == DRAG_DIRECTION.VERTICAL) {
				return;
			}

			if (Mathf.Abs (delta.normalized.x) < FLICK_ANGLE_LIMIT_X_NORMALIZE && _dragDirection == DRAG_DIRECTION.NONE) {
				_dragDirection = DRAG_DIRECTION.VERTICAL;
				return;
			}
			if (Mathf.Abs (delta.x) > DRAG_DEGREE && !_isBattleLogChangeNow) {
				_dragDirection = DRAG_DIRECTION.HORIZONTAL;
				// Dragging right (positive x) shows the previous page, dragging left the next.
				if (delta.x > 0) {
					SlidePage (MoveSide.Left);
				} else {
					SlidePage (MoveSide.Right);
				}
				// Blocks further flips for 0.2 seconds so one long drag does not skip several
				// pages at once.
				StartCoroutine (DelayBattleLogChangeDrag ());
			}
		}

		private IEnumerator DelayBattleLogChangeDrag()
		{
			_isBattleLogChangeNow = true;
			yield return new WaitForSeconds (DELAY_LOG_CHANGE_DRAG);
			_isBattleLogChangeNow = false;
		}

		public void LogOnDragEnd(GameObject go)
		{
			_dragDirection = DRAG_DIRECTION.NONE;
		}

		public void Show(BattleLogType logType, bool isPlayer = true)
		{
			// The dialog is built once per opening and reused until Hide.
			if (this._dummyDialog == null) {
				this._dummyDialog = UIManager.GetInstance().CreateDialogClose(false);
				this._dummyDialog.gameObject.SetActive(false);
				this._dummyDialog.InactiveBackView();
				this._dummyDialog.CloseSe = Se.TYPE.NONE;
				this._dummyDialog.OnCloseStart += ()=>{
					BattleLogManager.GetInstance().HideLog();
				};
			}

			this._battleLogType = logType;
			this.SetActiveLogType(logType, true);
			this.SetActiveRadioIcons(true);
			_leftArrow.gameObject.SetActive(true);
			_rightArrow.gameObject.SetActive(true);
			// Sets the page to the ordinal of the chosen type, so arrows and drags continue from
			// the right page.
			switch (logType)
			{
				case BattleLogType.Battle:
					this._currentPage = 0;
					this.LogBattle.Show();
					break;

				case BattleLogType.Destruction:
					this._currentPage = 2;
					this.LogDestruction.Show();
					break;

				case BattleLogType.PlayCardLog:
					this._currentPage = 1;
					this.PlayCardLog.Show();
					break;

				case BattleLogType.Information:
					this._currentPage = 3;
					this._informationTab.Show();
					break;
			}
			// Fades the panel in over 0.3 seconds while iTween moves it up from 5 units lower with
			// an ease-out.
			this._mainPanel.alpha = 0.0f;
			TweenAlpha.Begin(this._mainPanel.gameObject, 0.3f, 1.0f);
			this._mainPanel.transform.localPosition = WINDOW_POS;
			iTween.MoveFrom(this._mainPanel.gameObject, iTween.Hash("y", WINDOW_POS.y - 5f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}

		public void Hide()
		{
			// Stops the slide tween so it cannot keep moving the panel after closing.
			iTween.Stop(this._mainPanel.gameObject);
			if (this._dummyDialog != null) {
				var dummyDialog = this._dummyDialog;
				// The field is cleared before destroying, so the next Show builds a new dialog.
				this._dummyDialog = null;
				GameObject.Destroy(dummyDialog.gameObject);
			}
		}

		private void ChangeLogType(BattleLogType logType, bool isPlayer = true)
		{
			// Reselecting the current type does nothing, which keeps panels from being reshown.
			if (logType == this._battleLogType)
			{
				return;
			}

			this._battleLogType = logType;
			this.SetActiveLogType(this._battleLogType, false);
			this.SetActiveLogType(logType, true);

			switch (logType)
			{
				case BattleLogType.Battle:
          this.LogBattle.Show();
					break;

				case BattleLogType.Destruction:
					this.LogDestruction.Show();
					break;

				case BattleLogType.PlayCardLog:
					this.PlayCardLog.Show();
					break;

				case BattleLogType.Information:
					this._informationTab.Show();
					break;
			}
		}

		/// <summary>
		/// Wraps the index at both ends: with 4 pages, next from 3 gives 4, which becomes 0;
		/// previous from 0 gives -1, which becomes 3. With 3 pages, previous from 0 gives 2.
		/// </summary>
		private bool ChangePage(int page)
		{
			int logTypeNum = this.LogPageNum;
			if (page == logTypeNum)
			{
				this._currentPage = 0;
			}
			else if (page < 0)
			{
				this._currentPage = (logTypeNum - 1);
			}
			else
			{
				this._currentPage = page;
			}

			// Works because BattleLogType is ordered like the pages.
			BattleLogType logType = (BattleLogType)Enum.ToObject(typeof(BattleLogType), this._currentPage);

			BattleLogManager battleLogManager = BattleLogManager.GetInstance();
			if(battleLogManager._clickLogItem!=null)
			{
				// Deselects any tapped log entry before the tab changes.
				battleLogManager._clickLogItem.OnUnClickLog();
			}

			this.ChangeLogType(logType);
			// Always true, so the slide sound plays on every page change.
			return true;
		}

		private void PreviousPage()
		{
			bool isPlay = this.ChangePage(this._currentPage - 1);
			if (isPlay)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			}
		}

		private void NextPage()
		{
			bool isPlay = this.ChangePage(this._currentPage + 1);
			if (isPlay)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN);
			}
		}

		private void SlidePage(MoveSide move)
		{
			if (move == MoveSide.Left)
			{
				this.PreviousPage();
			}
			else
			{
				this.NextPage();
			}
		}

		/// <summary>
		/// Shows the panel for the given type and hides the other three by zeroing alpha and
		/// disabling them. If the type matches no case, the Remove call finds nothing and every
		/// panel is hidden.
		/// </summary>
		private void SetActiveLogType(BattleLogType logType, bool isActive)
		{
			var playerLog = this._battleTab.GetComponent<UIPanel>();
			var destLog = this._destructionTab.GetComponent<UIPanel>();
			var playCardLog = this._playCardLogTab.GetComponent<UIPanel>();
			UIPanel targetGo = null;
			switch (logType)
			{
				case BattleLogType.Battle:
					targetGo = playerLog;
					break;

				case BattleLogType.Destruction:
					targetGo = destLog;
					break;

				case BattleLogType.PlayCardLog:
					targetGo = playCardLog;
					break;

				case BattleLogType.Information:
					targetGo = this._informationTab.Panel;
					break;
			}

			if (targetGo != null) {
				targetGo.alpha = 1f;
				targetGo.enabled = true;
			}

			List<UIPanel> disableLogs = new List<UIPanel>() { playerLog, playCardLog, destLog, this._informationTab.Panel };
			disableLogs.Remove (targetGo);
			foreach (var disableLog in disableLogs) {
				disableLog.alpha = 0f;
				disableLog.enabled = false;
			}

			for (var i = 0; i < this.LogPageNum; i++)
			{
				if (i == (int)logType)
				{
					// Icon names are switched by swapping the "_on" and "_off" parts of the sprite
					// name.
					this._radioIcons[i].spriteName = this._radioIcons[i].spriteName.Replace("_off", "_on");
				}
				else
				{
					this._radioIcons[i].spriteName = this._radioIcons[i].spriteName.Replace("_on", "_off");
				}
			}
		}

		public void SetInActiveAllLog()
		{
			// Only the battle and destruction panels are touched here.
			var playerLog = this._battleTab.GetComponent<UIPanel>();
			var destLog = this._destructionTab.GetComponent<UIPanel>();
			destLog.alpha = 0.0f;
			destLog.enabled = false;
			playerLog.alpha = 0.0f;
			playerLog.enabled = false;
		}

		private void SetActiveRadioIcons(bool isActive)
		{
			for (var i = 0; i < this._radioIcons.Count; i++)
			{
				this._radioIcons[i].gameObject.SetActive(isActive);
			}
		}

    public void SetSwipeEvent()
    {
      // Hooks the drag handlers onto the background sprite through NGUI's event listener.
      UIEventListener.Get(_backSprite).onDragStart = LogOnDragStart;
      UIEventListener.Get(_backSprite).onDrag = LogOnDrag;
      UIEventListener.Get(_backSprite).onDragEnd = LogOnDragEnd;
    }

    public void RemoveSwipeEvent()
    {
      UIEventListener.Get(_backSprite).onPress = null;
    }
		
		public void Clear()
		{
			_radioIcons.Clear ();
		}

    private enum LogScrollList
		{
			Battle,
			PlayCardLog,
			Destruction,
			Information,
			Max
		}

		/// <summary>
		/// Order matters: ChangePage casts page numbers to this type and radio icons are lit by its
		/// ordinal.
		/// </summary>
		public enum BattleLogType
		{
			Battle,
			PlayCardLog,
			Destruction,
			Information,
		}

		private enum MoveSide
		{
			Left,
			Right
		}

		private enum DRAG_DIRECTION
		{
			NONE,
			VERTICAL,
			HORIZONTAL,
		}
	}
}
