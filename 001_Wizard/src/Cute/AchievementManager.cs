/*
 * Forwards achievement requests to Unity's Social API and sends their asynchronous results to one
 * shared IAchievementCallback. Initialize stores that callback in a static field. Without it, the
 * report methods still send progress but drop the result, and the two load methods return before
 * issuing any request. ReleaseAchievement reports completion as progress 100, while
 * ProceedAchievement passes the caller's value through unchanged, so 50 shows as half done.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Cute
{
    /// <summary>
    /// アチーブメントマネージャ
    /// </summary>
    public static class AchievementManager {
        /// <summary>
        /// Set only by Initialize; calling it again replaces the callback for every later result.
        /// </summary>
        private static IAchievementCallback mCallback;

        /// <summary>
        /// 初期化処理
        /// </summary>
        public static void Initialize( IAchievementCallback callback ) {
            mCallback = callback;
        }

        /// <summary>
        /// 実績画面を表示する
        /// </summary>
        public static void ShowAchievementsUI() {
            Social.ShowAchievementsUI();
        }
        
        /// <summary>
        /// 指定IDのアチーブメントを解除する
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static void ReleaseAchievement( string id ) {
            //開封状態に更新する
            Social.ReportProgress( id, 100, ( bool success ) => {
                if ( mCallback != null ) {
                    mCallback.OnReleaseAchievement( success );
                }
            } );
        }

        /// <summary>
        /// Reports partial progress on the 0 to 100 scale the Social API uses, e.g. 25 for a
        /// quarter done.
        /// </summary>
        public static void ProceedAchievement( string id, float value ) {
            //経過情報を更新
            Social.ReportProgress( id, value, ( bool success ) => {
                if ( mCallback != null ) {
                    mCallback.OnProceedAchievement( success );
                }
            } );
        }

        /// <summary>
        /// アチーブメント情報をリセットする(開封済みなどなくす)
        /// 追加時に更新したい場合には、ここを呼び出す
        /// </summary>
        /// <param name="callback">Callback.</param>
        public static void ResetAchievements( System.Action<bool> callback ) {
            //ここでリセットできそうな機能はなかった
        }

        /// <summary>
        /// アチーブメントのスコア情報をロードする
        /// </summary>
        public static void LoadAchievements() {
            // Without a callback the loaded data would have nowhere to go, so no request is sent.
            if ( mCallback == null ) {
                return;
            }
            Social.LoadAchievements( mCallback.OnLoadAchievements );
        }

        /// <summary>
        /// デスクリプション情報を取得する
        /// </summary>
        public static void LoadAchievementDescriptions() {
            if ( mCallback == null ) {
                return;
            }
            Social.LoadAchievementDescriptions( mCallback.OnLoadAchievementDescriptions );
        }
    }
}
