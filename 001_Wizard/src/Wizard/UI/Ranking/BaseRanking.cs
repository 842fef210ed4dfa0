/*
 * Builds the shared parts of a ranking panel and the ranking menu. BaseRanking creates a header,
 * an error message and a fixed number of row objects under the scroll view; StartPreparing hides
 * both the list and the message, and EndPreparing shows the list when the first row is active, or
 * the message otherwise. ClassRanking adds eight class tabs whose clicks pass a 0-based tab id to
 * a callback. Menu clones one MenuItem per init parameter, hands them to a drum roll and maps the
 * selected index back to a ranking type. MenuItem picks the format layout or the 2Pick layout.
 */
using Cute;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.UI.Ranking
{
    /// <summary>
    /// ランキング共通パーツ（Normal, Class）
    /// </summary>
    public class BaseRanking : MonoBehaviour
    {
        #region インスペクタ入力値

        /// <summary>
        /// 初回ロード時にヘッダー生成するポジション
        /// </summary>
        [SerializeField]
        private GameObject _obj_headerPos;

        /// <summary>
        /// 初回ロード時にエラーメッセージ生成するポジション
        /// </summary>
        [SerializeField]
        private GameObject _obj_errorMsgPos;

        /// <summary>
        /// ランキングするスクロールビューコンポーネント
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView;

        /// <summary>
        /// ランキングするスクロールバーコンポーネント
        /// </summary>
        [SerializeField]
        private UIScrollBar _scrollBar;

        /// <summary>
        /// 生成するヘッダー
        /// </summary>
        [SerializeField]
        private GameObject _partsHeader;

        /// <summary>
        /// 生成するエラーメッセージ
        /// </summary>
        [SerializeField]
        private GameObject _partsErrorMsg;

        /// <summary>
        /// スクロールさせるランキングアイテム
        /// </summary>
        [SerializeField]
        private GameObject _partsRankingItem;

        #endregion

        /// <summary>
        /// ヘッダー
        /// </summary>
        private Header _header;

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private GameObject _obj_errorMsg;

        /// <summary>
        /// ランキングアイテムリスト
        /// </summary>
        [HideInInspector]
        public RankingItem[] _items;

        /// <summary>
        /// 共通パーツ作成
        /// </summary>
        /// <param name="itemMaxNum"></param>
        protected void CreateCommon(int itemMaxNum)
        {
            // The header and error message become children of their inspector anchors; this must
            // run before the title, term, season button or visibility methods, which use these
            // objects without checks.
            _header = NGUITools.AddChild(_obj_headerPos, _partsHeader).GetComponent<Header>();
            _obj_errorMsg = NGUITools.AddChild(_obj_errorMsgPos, _partsErrorMsg);
            _obj_errorMsg.GetComponent<UILabel>().text = Data.SystemText.Get("Ranking_0202");

            // The row pool has a fixed size set here; EndPreparing reads _items[0], so itemMaxNum
            // must be at least 1.
            _items = new RankingItem[itemMaxNum];

            for ( int i = 0; i < _items.Length; ++i )
            {
                GameObject id = NGUITools.AddChild( _scrollView.gameObject, _partsRankingItem );
                // Rows are named from 1: with itemMaxNum 3 they are "1(Clone)", "2(Clone)" and
                // "3(Clone)", held in _items[0] to _items[2].
                id.name = (i + 1).ToString() + "(Clone)";
                _items[ i ] = id.GetComponent<RankingItem>();
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public virtual void Reset()
        {
            // 基底では何もしない
        }

        /// <summary>
        /// 表示非表示の切り替え
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActive( bool isActive )
        {
            // The active state is changed only when it differs from the requested one.
            if ( gameObject.activeSelf != isActive )
            {
                gameObject.SetActive( isActive );
            }
        }

        /// <summary>
        /// ランキング表示準備開始
        /// </summary>
        public void StartPreparing()
        {
            // Call this before the rows are filled, so neither the old list nor the error shows
            // meanwhile; EndPreparing then shows one of the two.
            SetVisibleRanking( false );
            SetVisibleErrorMsg( false );
        }

        /// <summary>
        /// ランキング表示準備終了
        /// </summary>
        public void EndPreparing()
        {
            // The first row's active state decides what to show: if it is active, the list appears
            // with its scroll position reset to the start; if not, the "Ranking_0202" error
            // message appears.
            if ( _items[ 0 ].gameObject.activeSelf )
            {
                SetVisibleRanking( true );

                _scrollView.ResetPosition();
            }
            else
            {
                SetVisibleErrorMsg( true );
            }
        }

        /// <summary>
        /// タイトルテキストの更新
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle( string title )
        {
            _header.SetTitleText( title );
        }

        /// <summary>
        /// 集計期間テキストの更新
        /// </summary>
        /// <param name="term"></param>
        public void SetAggregateTerm( string term )
        {
            _header.SetAggregateTermText( term );
        }

        /// <summary>
        /// ランキング表示
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetVisibleRanking( bool isVisible )
        {
            // The scroll bar is shown and hidden together with the scroll view.
            _scrollView.gameObject.SetActive( isVisible );
            _scrollBar.gameObject.SetActive( isVisible );
        }

        /// <summary>
        /// エラーメッセージ表示
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetVisibleErrorMsg( bool isVisible )
        {
            _obj_errorMsg.SetActive( isVisible );
        }

        /// <summary>
        /// シーズンセレクトボタンのアクティブ処理とコールバック登録
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="onClick">クリック時コールバック</param>
        public void SetSeasonSelectBtn( bool isEnable, System.Action onClick )
        {
            // Forwards to the header, which greys the button when it is disabled and replaces its
            // click handler.
            _header.SetSeasonSelectBtn( isEnable, onClick );
        }
    }

	/// <summary>
	/// クラス別ランキング
	/// </summary>
	public class ClassRanking : BaseRanking
	{
        /// <summary>
        /// タブリストコンポーネント
        /// </summary>
        [SerializeField]
        private Common.TabList _tabList;

        /// <summary>
        /// タブクリック時のコールバック
        /// </summary>
        private TabClickDelegate _onClickTab;

        /// <summary>
        /// クラスランキング作成
        /// </summary>
        /// <param name="itemMaxNum"></param>
        /// <param name="onClickTab"></param>
        public void Create(int itemMaxNum, TabClickDelegate onClickTab)
		{
			// The shared parts come first; the callback is stored before CreateTab so the tab
			// handlers have it by the time a tab is clicked.
			CreateCommon( itemMaxNum );

            _onClickTab = onClickTab;

            CreateTab();
		}

		/// <summary>
		/// リセット
		/// </summary>
		public override void Reset()
		{
            base.Reset();
            // The base reset does nothing, so this amounts to resetting the class tabs.
            _tabList.Reset();
        }
        
        /// <summary>
        /// クラスランキング画面上部のクラスのタブ作成
        /// </summary>
        private void CreateTab()
        {
            // Eight class tabs. Example: i=0 gets sprite "class_tab_ranking_01" and the name
            // "Class_1(Clone)" but reports tabId 0, so callbacks receive 0 to 7.
            int classNum = 8;
            for (int i = 0; i < classNum; ++i)
            {
                // Per-iteration copy, so each handler passes its own index rather than the loop
                // variable's last value.
                int newIdx = i;
                Common.Tab tab = _tabList.AddTab(
                        new UIEventListener.VoidDelegate(
                        (GameObject g) =>
                        {
                            _onClickTab(g, newIdx);
                        }),
                        "class_tab_ranking_" + (i + 1).ToString("00")
                    );
                tab.name = "Class_" + (i + 1).ToString() + "(Clone)";
            }
        }

        /// <summary>
        /// タブクリック時デリゲート
        /// </summary>
        /// <param name="go"></param>
        /// <param name="tabId"></param>
        public delegate void TabClickDelegate(GameObject go, int tabId);
    }

	/// <summary>
	/// ランキングヘッダー
	/// </summary>
	public class Header : MonoBehaviour
	{
		/// <summary>
		/// ランキングタイトル
		/// </summary>
		[SerializeField]
		private UILabel _label_title;

		/// <summary>
		/// 注意文ラベル
		/// </summary>
		[SerializeField]
		private UILabel _label_notice;

		/// <summary>
		/// 集計期間ラベル
		/// </summary>
		[SerializeField]
		private UILabel _label_aggregateTerm;

		/// <summary>
		/// シーズン切り替えボタン親オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _obj_seasonSelectBtn;

		/// <summary>
		/// シーズンテキストラベル
		/// </summary>
		[SerializeField]
		private UILabel _label_seasonSelectBtn;

		void Awake()
		{
			// テキスト設定
			var systemText = Data.SystemText;

			// The notice and season button texts are fixed at Awake; the title and the period are
			// set later through the setters.
			_label_notice.text = systemText.Get( "Ranking_0201" );
			_label_seasonSelectBtn.text = systemText.Get( "Ranking_0303" );
		}

        /// <summary>
        /// ランキングタイトルテキスト
        /// </summary>
        /// <param name="text"></param>
		public void SetTitleText( string text )
		{
			_label_title.text = text;
		}

        /// <summary>
        /// ランキング集計期間テキスト
        /// </summary>
        /// <param name="text"></param>
		public void SetAggregateTermText( string text )
		{
			_label_aggregateTerm.text = text;
		}

		/// <summary>
		/// シーズンセレクト
		/// </summary>
		/// <param name="isEnable"></param>
		/// <param name="onClick"></param>
		public void SetSeasonSelectBtn( bool isEnable, System.Action onClick )
		{
			// The button is greyed when isEnable is false.
			UIManager.SetObjectToGrey( _obj_seasonSelectBtn, !isEnable );

			// Assigning with = replaces any earlier handler, so repeated calls don't stack
			// callbacks.
			UIEventListener.Get( _obj_seasonSelectBtn ).onClick = ( g ) => onClick.Call();
		}
	}

	/// <summary>
	/// メニュー(ローテーション,アンリミテッド,2Pick)
	/// </summary>
	public class Menu : MonoBehaviour
	{
		/// <summary>
		/// ドラムロールコンポーネント格納用
		/// </summary>
		[SerializeField]
		private DrumrollScrollManager _drumroll;

		/// <summary>
		/// 個々のメニュー
		/// </summary>
		[SerializeField]
		private MenuItem _menuItemOriginal;

		/// <summary>
		/// Holds the created items in creation order; a drum roll index maps to the item at the
		/// same position.
		/// </summary>
		private readonly List<MenuItem> _menuItemList = new List<MenuItem>();

        /// <summary>
		/// メニュー作成
		/// </summary>
		/// <param name="initParamList"></param>
		/// <param name="selectCallback"></param>
		/// <param name="defaultRankingType"></param>
		public void Create( List<RankingMenuItemInitParam> initParamList, System.Action<RankingUI.RANKING_TYPE> selectCallback, RankingUI.RANKING_TYPE defaultRankingType )
		{
			foreach( var initParam in initParamList )
			{
				// Each parameter gets a clone of the template; the clone is activated explicitly
				// because Awake deactivated the template and Instantiate copies that state.
				GameObject obj = Instantiate( _menuItemOriginal.gameObject );
				obj.SetActive( true );
				MenuItem item = obj.GetComponent<MenuItem>();

				item.Init( initParam );

				_menuItemList.Add( item );
			}

			// FindIndex returns -1 when no item has defaultRankingType, and that value is passed
			// to the drum roll as is. Example: three parameters whose second matches the default
			// give index 1.
			StartCoroutine( _drumroll.CreateDrumrollScroll_Coroutine(
				_menuItemList.Select( item => item.gameObject ).ToList(),
				_menuItemList.FindIndex( item => item.RankingType == defaultRankingType ),
				( index ) =>
				{
					// The drum roll reports an index, which is turned back into that item's
					// RankingType before the caller sees it.
					selectCallback( _menuItemList[ index ].RankingType );
				} ) );
		}

        /// <summary>
        /// (Awake)メニューの初期化
        /// </summary>
		void Awake() // 起動即非表示
		{
			// Hides the template so only its clones are shown.
			_menuItemOriginal.gameObject.SetActive( false );
		}
	}

    /// <summary>
    /// メニュー項目
    /// </summary>
	public class MenuItem : MonoBehaviour
	{
		/// <summary>
		/// フォーマット表示用ルート
		/// </summary>
		[SerializeField]
		private GameObject _formatRoot;

        /// <summary>
        /// フォーマットタイトルのラベル格納用
        /// </summary>
		[SerializeField]
		private UILabel _labelFormatTitle;

		/// <summary>
		/// フォーマットアイコン格納用
		/// </summary>
		[SerializeField]
		private UISprite _spriteFormatIcon;

		/// <summary>
		/// 2Pickランキング用特殊表示
		/// </summary>
		[SerializeField]
		private GameObject _2pickRoot;

		/// <summary>
		/// 2Pickランキング用特殊表示
		/// </summary>
		[SerializeField]
		private UILabel _label2PickTitle;
		
		private RankingMenuItemInitParam _initParam;

        /// <summary>
        /// ランキング種別
        /// </summary>
		public RankingUI.RANKING_TYPE RankingType
		{
			get
			{
				// Reads the parameter stored by Init, so it is valid only after Init has run.
				return _initParam.RankingType;
			}
		}

        /// <summary>
        /// メニュー項目の初期化
        /// </summary>
        /// <param name="initParam"></param>
		public void Init( RankingMenuItemInitParam initParam )
		{
			_initParam = initParam;
			var format = initParam.Format;
			string textMenu = Data.SystemText.Get( initParam.TextId );

            // Rotation and Unlimited show the format layout with that format's small icon sprite;
            // any other format, not just 2Pick, uses the 2Pick layout with the text as its title.
            switch (format)
            {
                case Format.Rotation: // ローテ
                case Format.Unlimited: // アンリミ
                    _formatRoot.SetActive(true);
                    _2pickRoot.SetActive(false);

                    _labelFormatTitle.text = textMenu;
                    _spriteFormatIcon.spriteName = FormatBehaviorManager.GetDefaultBehaviour(format).SmallIconSpriteName;
                    break;
                default: // 2Pick
                    _2pickRoot.SetActive(true);
                    _formatRoot.SetActive(false);

                    _label2PickTitle.text = textMenu;
                    break;
            }
		}
	}

	/// <summary>
	/// メニュー項目初期化用
	/// </summary>
	public class RankingMenuItemInitParam
	{
		/// <summary>
		/// Input for MenuItem.Init: RankingType identifies the item for the selection callback and
		/// the default choice, Format picks the layout, and TextId is looked up in the system text.
		/// </summary>
		public RankingUI.RANKING_TYPE RankingType { get; set; }
		public Format Format { get; set; }
		public string TextId { get; set; }
	}
}
