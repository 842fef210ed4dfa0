/*
 * Runs the profile screen: a main page and eight class pages chosen through nine tabs, with a
 * touch guard during page switches. onFirstStart builds the top bar, tabs, class list and pages.
 * onOpen starts Init, which waits for game loading and for any earlier Final, runs the master
 * month reset and, for master-rank players, fetches master history. A lock counter holds Init
 * until network callbacks and page setup release it; then page 0 is shown and the view reports
 * ready. onClose runs Final on the UIManager, which frees registered assets and both pages before
 * the base close.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard.UI.Profile
{
    using static Cute.Toolbox;
    /// <summary>
    /// プロフィール画面.
    /// </summary>
    public class ProfileUI : UIBase
    {
        /// <summary>
        /// 表示切り替え中のパネル操作ガード格納オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _preventTouchObject;

        /// <summary>
        /// TabListコンポーネント格納オブジェクト
        /// </summary>
        [SerializeField]
        private Common.TabList _tabList;

        /// <summary>
        /// 各クラスの全国での順位表示リストコンポーネント格納用
        /// </summary>
        [SerializeField]
        public ClassWinNumList _classWinNumList;

        /// <summary>
        /// 各種表示用コンポーネント格納用
        /// </summary>
        [SerializeField]
        private MainPage _mainPage;
        [SerializeField]
        private ClassPage _classPage;

        /// <summary>
        /// メインページのページ番号
        /// </summary>
        private const int MAIN_PAGE_NO = 0;

        /// <summary>
        /// 初回起動時に開くページ番号
        /// </summary>
        private const int PAGE_NO_ONSTART = 0;

        /// <summary>
        /// Finalize中フラグ.
        /// </summary>
        private static bool s_isFinalizing = false;

        /// <summary>
        /// ロックカウンタ
        /// </summary>
        private int _lockCnt = 0;

        /// <summary>
        /// 表示切り替え中のパネル操作ガード表示カウント値
        /// </summary>
        private int _preventTouchActiveCnt = 0;

        /// <summary>
        /// アクティブパネル設定レイヤー
        /// </summary>
        [SerializeField]
        public int _activePanelDepth = 15;

        /// <summary>
        /// 非アクティブパネル設定レイヤー
        /// </summary>
        [SerializeField]
        public int _inactivePanelDepth = 13;

        /// <summary>
        /// ページ表示時のアニメーション時間
        /// </summary>
        [SerializeField]
        private float _appearTime = 0.1f;

        /// <summary>
        /// ページ非表示時のアニメーション時間
        /// </summary>
        [SerializeField]
        private float _disappearTime = 0.05f;

        /// <summary>
        /// 読み込みリスト
        /// </summary>
        private List<string> _loadList = new List<string>();

        #region global

        /// <summary>
        /// マスターメニュー情報を取得したか
        /// </summary>
        public bool IsGotMasterMenuInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// 前の画面のページ番号
        /// </summary>
        public int PrevPageNo
        {
            get;
            private set;
        }

        /// <summary>
        /// 現在の表示ページ番号
        /// </summary>
        public int DispPageNo
        {
            get;
            private set;
        }

        #endregion

        #region override

        /// <summary>
        /// 共通背景を使用するか
        /// </summary>
        /// <returns></returns>
        override public bool IsUseCommonBackground() { return true; }

        /// <summary>
        /// 初回起動時に呼ぶ
        /// </summary>
        override public void onFirstStart()
        {
            IsShowFooterMenu = true;

            // トップバー生成
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 6;
            TopBar topbar = UIManager.GetInstance().CreateTopBar(
                gameObject,
                Data.SystemText.Get("OtherTop_0001"),
                UIManager.ViewScene.MyPage,
                true,
                param);
            topbar.gameObject.layer = LayerMask.NameToLayer("MyPage");

            CreateTab();

            // 各クラスの全国での順位の表示リストを作成
            _classWinNumList.Create();

            // 各種表示用コンポーネント初期化
            _mainPage.Create(this);
            // Both pages get a reference to this screen, through which they can reach its public
            // members such as AddToLoadList and Lock.
            _classPage.Create(this);

            base.onFirstStart();
        }

        /// <summary>
        /// 画面が開いた
        /// </summary>
        protected override void onOpen()
        {
            // Init runs as a coroutine on this object, so all its waiting happens over later
            // frames after onOpen returns.
            base.onOpen();

            // 処理開始
            StartCoroutine(Init());
        }

        /// <summary>
        /// 画面が閉じた
        /// </summary>
        protected override void onClose()
        {
            // メモリ開放
            UIManager.GetInstance().StartCoroutine(Final());
        }

        #endregion

        #region public

        /// <summary>
        /// 読み込みリストに登録
        /// </summary>
        /// <param name="path"></param>
        public void AddToLoadList( string path )
        {
            _loadList.Add( path );
        }

        /// <summary>
        /// 読み込みリストにリストを登録
        /// </summary>
        /// <param name="pathList"></param>
        public void AddToLoadList( List<string> pathList )
        {
            _loadList.AddRange( pathList );
        }

        /// <summary>
        /// 読み込みリストから解除
        /// </summary>
        /// <param name="path"></param>
        public void RemoveFromLoadList( string path )
        {
            // List.Remove drops only the first matching entry, so a path registered twice stays in
            // the list until it is removed twice.
            _loadList.Remove( path );
        }

        /// <summary>
        /// 読み込みリストからリストを解除
        /// </summary>
        /// <param name="pathList"></param>
        public void RemoveFromLoadList( List<string> pathList )
        {
            // Removes the entries one by one through the single-path overload, with the same
            // first-match rule.
            for ( int i = 0; i < pathList.Count; ++i )
            {
                RemoveFromLoadList( pathList[ i ] );
            }
        }

        /// <summary>
        /// ロック追加
        /// </summary>
        public void Lock()
        {
            // A counter, not a flag: Init keeps waiting while more Locks than Unlocks have been
            // made, so each Lock needs exactly one matching Unlock.
            ++_lockCnt;
        }

        /// <summary>
        /// ロック削除
        /// </summary>
        public void Unlock()
        {
            --_lockCnt;
        }

        /// <summary>
        /// ロック中かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsLocked()
        {
            return ( _lockCnt > 0 );
        }

        public bool IsOpenMasterMenu()
        {
            // True when the player has master rank in either Rotation or Unlimited; Init fetches
            // master history only in that case.
            return PlayerStaticData.IsMasterRank( Format.Rotation ) || PlayerStaticData.IsMasterRank( Format.Unlimited );
        }

        /// <summary>
        /// TweenAlpha を操作する
        /// </summary>
        /// <param name="ta">TweenAlpha</param>
        /// <param name="isAppear">出現かどうか</param>
        /// <param name="isAnimate">アニメーションを行うかどうか</param>
        /// <returns></returns>
        public float StartTweenAlpha( TweenAlpha ta, bool isAppear, bool isAnimate )
        {
            // Example: an animated appear runs 0→1 over _appearTime (0.1 s by default), and an
            // animated disappear runs 1→0 over _disappearTime (0.05 s).
            if ( isAnimate == true )
            {
                ta.from = isAppear ? 0.0f : 1.0f;
                ta.to = isAppear ? 1.0f : 0.0f;
                ta.duration = isAppear ? _appearTime : _disappearTime;
            }
            else
            {
                // Without animation, from and to are equal and the duration is zero, so the alpha
                // snaps to its end value.
                ta.from = ta.to = isAppear ? 1.0f : 0.0f;
                ta.duration = 0.0f;
            }
            // Rewinding before PlayForward lets the same tween be reused on every page switch.
            ta.ResetToBeginning();
            ta.PlayForward();

            return ta.duration;
        }
        #endregion

        #region private

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        private IEnumerator Init()
        {
            // ゲームの初期化が終わっているかどうか
            while ( Global.IS_LOAD_ALLDONE == false )
            {
                // Init stalls until the global load flag is set.
                yield return null;
            }

            // メモリ開放待ち
            while ( s_isFinalizing == true )
            {
                // Waits while a previous instance's Final is still running, so assets aren't
                // released while this screen sets up.
                yield return null;
            }

            // マスター帯の月リセットがあるかどうか
            yield return StartCoroutine( MasterResetMonthTask.MasterReset() );

            // Cleared before the request, so a player without master rank, or a failed fetch, ends
            // with false.
            IsGotMasterMenuInfo = false;
            if ( IsOpenMasterMenu() )
            {
                RankingMasterMyHistoriesTask task = new RankingMasterMyHistoriesTask();
                // The task skips its timeout, HTTP status and result-code popups; failure and
                // error both end in CommonError_GetMasterMenuInfo instead.
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();
                var connect = NetworkManager.Connect( task,
                            OnSuccess_GetMasterMenuInfo,
                            OnFailure_GetMasterMenuInfo,
                            OnError_GetMasterMenuInfo,
                            true, false, true );
                // The request runs as its own coroutine; each of the three callbacks calls Unlock
                // once, so the loop below ends when any outcome arrives.
                StartCoroutine( connect );

                Lock();
                while ( IsLocked() )
                {
                    yield return null;
                }
            }

            // Tabs, class list and pages are reset on every open, after the master info request
            // has settled.
            _tabList.Reset();
            _classWinNumList.Init();

            // 各種表示用の初期化
            _mainPage.Init();
            _classPage.Init();

            // Second wait: any Locks taken during the page Init calls must be released before the
            // first page is shown.
            while ( IsLocked() )
            {
                yield return null;
            }

            // With both set to -1, ChangePage(0) below can't hit its same-page early return;
            // reopening while page 0 was shown would otherwise change nothing.
            PrevPageNo = DispPageNo = -1;

            ChangePage( PAGE_NO_ONSTART, false );

            // Reported ready only after all waits, so the screen appears with page 0 already set
            // up.
            UIManager.GetInstance().OnReadyViewScene( true, null, null );
        }

        /// <summary>
        /// 終了時処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator Final()
        {
            // Raised for the whole of Final; because the flag is static, a newly opened screen's
            // Init polls it and holds until it drops.
            s_isFinalizing = true;

            GameMgr.GetIns().GetSoundMgr().StopVoiceAll( 0.5f );

            // Releases every asset path the pages registered, then empties the list so nothing is
            // released twice.
            ResourcesManager.RemoveAssetGroup( _loadList );
            _loadList.Clear();

            // The class page is finalized only after the main page's Final enumerator has
            // finished.
            yield return _mainPage.Final();
            yield return _classPage.Final();

            s_isFinalizing = false;

            // The base close comes at the end of Final, not in onClose, so it follows the memory
            // release.
            base.onClose();
        }

        /// <summary>
        /// マスターメニューに表示する情報を取得成功
        /// </summary>
        /// <param name="code"></param>
        private void OnSuccess_GetMasterMenuInfo( NetworkTask.ResultCode code )
        {
            // ローテ、アンリミのいずれかで、殿堂か栄光を獲得したか
            IsGotMasterMenuInfo = ( Data.RankingMasterMyHistories != null && ( Data.RankingMasterMyHistories[ 0 ].rankingHistories.Count > 0 || Data.RankingMasterMyHistories[ 1 ].rankingHistories.Count > 0 ) );

            // Master info counts as obtained only when the histories exist and entry 0 or entry 1
            // has at least one record; either way, one Lock is released.
            Unlock();
        }

        /// <summary>
        /// マスターメニューに表示する情報を取得失敗
        /// </summary>
        /// <param name="code"></param>
        private void OnFailure_GetMasterMenuInfo( NetworkTask.ResultCode code )
        {
            CommonError_GetMasterMenuInfo();
        }

        /// <summary>
        /// マスターメニューに表示する情報を取得エラー
        /// </summary>
        /// <param name="code"></param>
        private void OnError_GetMasterMenuInfo( int code )
        {
            CommonError_GetMasterMenuInfo();
        }

        /// <summary>
        /// マスターメニューに表示する情報を取得失敗時、タイムアウト時のエラー時共通処理
        /// </summary>
        private void CommonError_GetMasterMenuInfo()
        {
            // Failure and error both end here: the info is marked missing and the Init lock is
            // released, so the screen still opens.
            IsGotMasterMenuInfo = false;

            Unlock();
        }

        /// <summary>
        /// 情報取得成功
        /// </summary>
        /// <param name="code"></param>
        private void OnSuccess_GetInfo( NetworkTask.ResultCode code )
        {
            // Each of these handlers releases one lock, whatever the result code.
            Unlock();
        }

        /// <summary>
        /// 情報取得失敗
        /// </summary>
        /// <param name="code"></param>
        private void OnFailure_GetInfo( NetworkTask.ResultCode code )
        {
            Unlock();
        }

        /// <summary>
        /// 情報取得エラー
        /// </summary>
        /// <param name="code"></param>
        private void OnError_GetInfo( int code )
        {
            Unlock();
        }

        /// <summary>
        /// タブを作成
        /// </summary>
        private void CreateTab()
        {
            // Nine tabs: index 0 (MAIN_PAGE_NO) is the main page and indexes 1 to 8 are class
            // pages, all switched through ChangePage.
            int tabNum = 9; // メインタブとクラスタブ
            for ( int i = 0; i < tabNum; ++i )
            {
                bool isMain = i == MAIN_PAGE_NO;

                // Copy of the loop index, so each tab's handler keeps its own page number rather
                // than the loop variable's final value.
                int newIdx = i;
                Common.Tab tab = _tabList.AddTab(
                    new UIEventListener.VoidDelegate( ( GameObject g ) =>
                    {
                        ChangePage( newIdx, true );
                    } ),
                    "class_tab_" + i.ToString( "00" )
                    );

                // Example: i=0 gives sprite "class_tab_00" and the name "Main(Clone)"; i=3 gives
                // "class_tab_03" and "Class_3(Clone)".
                tab.name = ( isMain ? "Main" : "Class_" + i.ToString() ) + "(Clone)";
            }
        }

        /// <summary>
        /// 表示ページの変更
        /// </summary>
        /// <param name="pageNo">変更後のページ番号</param>
        /// <param name="isAnimate">アニメーションを行うかどうか</param>
        private void ChangePage( int pageNo, bool isAnimate )
        {
            // Clicking the tab already shown does nothing, and no touch guard is raised.
            if ( DispPageNo == pageNo )
            {
                return;
            }

            PrevPageNo = DispPageNo;
            DispPageNo = pageNo;

            // Page 0 shows the main page; any other number hides it and shows the class page, and
            // both pages receive the previous and new page numbers.
            bool isMain = ( pageNo == MAIN_PAGE_NO );

            _mainPage.SetActive( isMain, isAnimate, PrevPageNo, DispPageNo );
            _classPage.SetActive( !isMain, isAnimate, PrevPageNo, DispPageNo );

            // Note: 各ページでアニメーションを行うので、時間の長い方に合わせてガードする
            ActivatePreventTouch( Mathf.Max( _appearTime, _disappearTime ) );
        }

        /// <summary>
        /// 表示切り替え中のパネル操作ガードを有効にする
        /// </summary>
        /// <param name="time"></param>
        private void ActivatePreventTouch( float time )
        {
            // A zero or negative time adds no guard and schedules nothing.
            if ( time <= 0.0f )
            {
                return;
            }

            // Each call adds one to the count and schedules one release. Example: two switches
            // 0.05 s apart raise the count to 2; the first timer brings it to 1 and the guard
            // stays, and the second brings it to 0 and hides the guard.
            ++_preventTouchActiveCnt;

            // Invoke finds the method by its name string, so renaming InactivatePreventTouch would
            // break this call without a compile error.
            Invoke( "InactivatePreventTouch", time );
            if ( _preventTouchObject.activeSelf == false )
            {
                _preventTouchObject.SetActive( true );
            }
        }

        /// <summary>
        /// 表示切り替え中のパネル操作ガードを無効にする
        /// </summary>
        private void InactivatePreventTouch()
        {
            // The guard object is hidden only once the count has dropped to zero or below.
            if ( --_preventTouchActiveCnt <= 0 )
            {
                if ( _preventTouchObject.activeSelf == true )
                {
                    _preventTouchObject.SetActive( false );
                }
            }
        }
        #endregion
    }
}
