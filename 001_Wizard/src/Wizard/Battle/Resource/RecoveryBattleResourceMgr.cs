/*
 * While the manager is disabled, each load override returns NullVfx.GetInstance() and loads
 * nothing. Once EnableLoadResouce has been called, each call passes straight through to the
 * BattleResourceMgr implementation with the same arguments. The same flag gates all four loaders,
 * so enabling loads turns them all on at once. The flag is never cleared in this class, so
 * switching it on cannot be undone.
 */
using UnityEngine;
using System;
using static Cute.ResourcesManager;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
    /// <summary>
    /// 復帰中用のスプラッシュ演出作成リソースマネージャー
    /// 復帰演出外で事前に作成することと、背面の画面が表示されていない間にリソースをロードしないようにする為に使う
    /// </summary>
    public class RecoveryBattleResourceMgr : BattleResourceMgr
    {
        /// <summary>
        /// Defaults to false, so a newly constructed manager returns the null effect for every load
        /// until EnableLoadResouce is called.
        /// </summary>
        bool _enable;

        public RecoveryBattleResourceMgr() : base()
        {
        }

        /// <summary>
        /// Unityのアセットを取得する
        /// </summary>
        /// <param name="path">パス。Resources/Unity/以下の相対パスを指定</param>
        /// <param name="pathType">パスタイプ</param>
        /// <param name="action">ロード後に実行するアクション</param>
        /// <returns></returns>
        public override VfxBase LoadAsset(string path, AssetLoadPathType pathType, Action action)
        {
            if (_enable)
            {
                return base.LoadAsset(path, pathType, action);
            }
            // While disabled, the action is never passed on or run, so callers cannot rely on it
            // to signal that loading finished.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Unityのアセットを取得する
        /// </summary>
        /// <param name="fullPath">Resources/Unity/パス。Unity/を含めて指定</param>
        /// <param name="action">ロード後に実行するアクション</param>
        /// <returns></returns>
        public override VfxBase LoadAsset(string fullPath, Action action)
        {
            if (_enable)
            {
                return base.LoadAsset(fullPath, action);
            }
            // Same gate as the path-type overload; here too the action is dropped while disabled.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// エフェクトを取得
        /// </summary>
        /// <param name="objectFullPath">フルパス</param>
        /// <param name="objectPath">パス</param>
        /// <param name="sePath">SEのパス</param>
        /// <returns></returns>
        public override VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath)
        {
            if (_enable)
            {
                return base.LoadEffectBattle(objectFullPath, objectPath, sePath);
            }
            // No base loader runs while disabled, so nothing is fetched for either object path or
            // the SE path.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// オブジェクトをロードして生成する
        /// </summary>
        /// <param name="objectPath">パス</param>
        /// <param name="engineType">エンジン</param>
        /// <param name="sePath">SEのパス</param>
        /// <param name="loadEndCallback">ロード終了時に呼ばれるメソッド</param>
        /// <returns>エフェクト</returns>
        public override VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback)
        {
            if (_enable)
            {
                return base.LoadAndCreateEffectBattleInstance(objectPath, engineType, sePath, loadEndCallback);
            }
            // While disabled, loadEndCallback is never called, so no EffectBattle instance is ever
            // handed back through it.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// リソースロードを有効にする
        /// </summary>
        public void EnableLoadResouce()
        {
            // Only affects later calls; results already returned as the null effect are not
            // reloaded.
            _enable = true;
        }
    }
}
