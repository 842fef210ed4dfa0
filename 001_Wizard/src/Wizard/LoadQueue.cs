/*
 * Queues load requests, each an ID with a list of asset paths, and loads them one at a time
 * through the resources manager. StartLoad moves the queue from IDLE to LOAD and calls LoadNext,
 * which takes the front entry, fires OnStart and starts an async group load that resumes in
 * EndOneLoad. EndOneLoad fires OnEnd and calls LoadNext again, so the chain runs until the list is
 * empty. PauseLoad and Clear only set flags while loading; EndOneLoad reads them to stop the chain
 * after the current entry.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace  Wizard
{
    /// <summary>
    /// ロードを キューに積んでまとめて実行する
    /// <para>※ ロード完了コールバックはロードした順に呼ばれる</para>
    /// <para>※ 再ロードでの重複チェックは行っていない</para>
    /// </summary>
    public class LoadQueue
    {
        /// <summary>
        /// コールバック
        /// </summary>
        /// <param name="id">引数として渡したID</param>
        public delegate void Callback( string id );

        /// <summary>
        /// ロード管理
        /// </summary>
        private readonly List<Data> _loadList = new List<Data>();

        /// <summary>
        /// ロード中断中か
        /// </summary>
        public bool IsChangingPauseLoad { get; private set; }

        /// <summary>
        /// ごみ掃除しているか
        /// </summary>
        public bool IsClearing { get; private set; }

        /// <summary>
        /// キューが空か
        /// </summary>
        public bool IsEmpty { get { return _loadList.Count <= 0 && _state == State.IDLE; } }

        /// <summary>
        /// コールバックに渡す情報
        /// </summary>
        private class Data
        {
            public Data( string id, List<string> pathList, Callback onStart, Callback onEnd )
            {
                ID = id;
                PathList = pathList;

                OnStart = onStart;
                OnEnd = onEnd;
            }

            public string ID { get; private set; }

            /// <summary>
            /// Settable so LoadNext can store the filtered path list, which EndOneLoad later passes
            /// to RemoveAssetGroup when clearing.
            /// </summary>
            public List<string> PathList { get; set; }

            public Callback OnStart { get; set; }
            public Callback OnEnd   { get; set; }
        }

        /// <summary>
        /// ロード状態
        /// </summary>
        private enum State
        {
            IDLE,
            LOAD,
        }

        /// <summary>
        /// Stays LOAD from StartLoad until LoadNext finds the list empty or EndOneLoad stops for a
        /// pause or clear; IsEmpty needs both an empty list and IDLE.
        /// </summary>
        private State _state;

        /// <summary>
        /// クリア完了後にロードを再開するか
        /// </summary>
        private bool _startAfterClear;

        /// <summary>
        /// ロードを最前に入れる
        /// </summary>
        /// <param name="id">ロードで指定したID</param> 
        /// <param name="pathList">ロードパスリスト</param> 
        /// <param name="onStart">ロード開始で呼ばれるコールバック</param> 
        /// <param name="onEnd">ロード終了で呼ばれるコールバック</param>
        public void AddToFirst( string id, List<string> pathList, Callback onStart, Callback onEnd )
        {
            Add( true, id, pathList, onStart, onEnd );
        }

        /// <summary>
        /// ロードを 最後に入れる
        /// </summary>
        /// <param name="id">ロードで指定したID</param> 
        /// <param name="pathList">ロードパスリスト</param> 
        /// <param name="onStart">ロード開始で呼ばれるコールバック</param> 
        /// <param name="onEnd">ロード終了で呼ばれるコールバック</param>
        public void AddToLast( string id, List<string> pathList, Callback onStart, Callback onEnd )
        {
            Add( false, id, pathList, onStart, onEnd );
        }

        /// <summary>
        /// ロードを追加
        /// </summary>
        /// <param name="isFirst">最初に入れるか</param>
        /// <param name="id">ロードで指定したID</param> 
        /// <param name="pathList">ロードパスリスト</param> 
        /// <param name="onStart">ロード開始で呼ばれるコールバック</param> 
        /// <param name="onEnd">ロード終了で呼ばれるコールバック</param>
        public void Add( bool isFirst, string id, List<string> pathList, Callback onStart, Callback onEnd )
        {
            // 重複チェック
            Remove( id );

            // The Remove above drops any queued entry with the same non-empty ID, so re-adding
            // moves it instead of duplicating it; null or empty IDs are never deduplicated.
            var data = new Data( id, pathList, onStart, onEnd );

            if( isFirst )
            {
                _loadList.Insert( 0, data );
            }
            else
            {
                _loadList.Add( data );
            }
        }

        /// <summary>
        /// ロード削除
        /// </summary>
        /// <param name="id">ロードで指定したID</param>
        /// <returns>ロードを削除したか</returns>
        public bool Remove( string id )
        {
            // A null or empty ID returns false without scanning; otherwise every match is removed.
            // The entry currently loading is no longer in the list and can't be removed.
            return IsValidId( id ) && _loadList.RemoveAll( x => x.ID == id ) > 0;
        }

        /// <summary>
        /// ロード開始
        /// <para>※ 開始したらキャンセルできない</para>
        /// </summary>
        public void StartLoad()
        {
            IsChangingPauseLoad = false;

            if( _state == State.LOAD )
            {
                // A pending clear ends the current chain, so a new one starts after it.
                _startAfterClear = IsClearing;
                return;
            }

            _state = State.LOAD;

            LoadNext();
        }

        /// <summary>
        /// 次のロード開始
        /// </summary>
        private void LoadNext()
        {
            // すべてのロード終了
            if( _loadList.Count <= 0 )
            {
                _state = State.IDLE;
                return;
            }

            var data = _loadList[ 0 ];

            // The entry leaves the list before its callbacks run, so Remove or Clear called from
            // OnStart can't touch it.
            _loadList.RemoveAt( 0 );

            if( data.OnStart != null )
            {
                data.OnStart( data.ID );
            }

            // パスNULLチェック
            // エラーで停止するくらいなら先にすすむ
            if( data.PathList != null )
            {
                // 存在しないものは除外する
                var pathlist = data.PathList.Where( path => !string.IsNullOrEmpty( path ) ).ToList();
                // Null and empty paths are dropped, e.g. ["a", null, ""] becomes ["a"]; if nothing
                // remains, or the list is null, loading is skipped and EndOneLoad runs at once, so
                // OnEnd still fires.
                data.PathList = pathlist;

                if ( pathlist.Count > 0 )
                {
                    // リリースビルドではアセットバンドル回りでちゃんとエラーハンドリングをしてくれないので、自前で void 型の終了時のデリゲートを製作。

                    Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(
                        pathlist,
                        () => EndOneLoad(data),
                        true  // エラーを無視する
                    );
                    // The completion delegate continues the chain through EndOneLoad; _state stays
                    // LOAD while the coroutine runs.
                    return;
                }

            }

            // 次のロードなしで終了時
            EndOneLoad( data );
        }

        /// <summary>
        /// 1つのロード終了
        /// </summary>
        private void EndOneLoad( Data data )
        {
            // A clear outranks a pause: the chain stops, this entry's OnEnd is skipped and its
            // asset group is released.
            if( IsClearing )
            {
                _state = State.IDLE;
                IsClearing = false;
                // Restarts only if StartLoad was called after Clear and no pause came after that,
                // e.g. Clear, Add, StartLoad resumes with the new entries once this load ends.
                var restart = _startAfterClear && !IsChangingPauseLoad;
                _startAfterClear = false;

                if( data.PathList != null )
                {
                    Cute.Toolbox.ResourcesManager.RemoveAssetGroup( data.PathList );
                }

                if( restart )
                {
                    StartLoad();
                }
            }
            else if( IsChangingPauseLoad )
            {
                // A pause stops after the current entry: OnEnd still fires, but LoadNext isn't
                // called, so the rest waits for StartLoad.
                _state = State.IDLE;
                IsChangingPauseLoad = false;

                if( data.OnEnd != null )
                {
                    data.OnEnd( data.ID );
                }
            }
            else
            {
                if( data.OnEnd != null )
                {
                    data.OnEnd( data.ID );
                }

                // LoadNext runs after OnEnd, so entries queued inside OnEnd join this chain.
                LoadNext();
            }
        }

        /// <summary>
        /// ロード中断
        /// <para>※ 次のロードをはじめるときに確認する</para>
        /// <para>※ ロードを進めたい場合は StartLoad を呼ぶ</para>
        /// </summary>
        public void PauseLoad()
        {
            // Ignored when idle; the flag is only read when the current entry ends, so a running
            // load is never interrupted.
            if( _state == State.LOAD )
            {
                IsChangingPauseLoad = true;
            }
        }

        /// <summary>
        /// ロードキュー クリア
        /// </summary>
        public void Clear()
        {
            // Queued entries go at once; the entry loading now can't be cancelled, so IsClearing
            // marks it for release when it ends, and a pending restart request is dropped.
            _loadList.Clear();

            if( _state == State.LOAD )
            {
                IsClearing = true;
                _startAfterClear = false;
            }
        }

        /// <summary>
        /// IDが有効か
        /// </summary>
        private static bool IsValidId( string id )
        {
            return !string.IsNullOrEmpty( id );
        }

    }

}
