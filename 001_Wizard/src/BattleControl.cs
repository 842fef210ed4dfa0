/*
 * Runs a battle from start to teardown. Init waits for the opponent objects to load and then
 * starts the opening, passing the first-player value. When the battle ends, shared effect, enemy,
 * battle-object and UI state is released. BattleEnd with a target scene passes that teardown to
 * the scene change and runs it after unused assets are unloaded. The coroutine BattleEnd runs the
 * same teardown synchronously through BattleRelease before unloading. StopAllTweens runs inside
 * both paths so no iTween keeps driving objects that are being disposed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// バトルのめんどうみます
/// </summary>
public class BattleControl : MonoBehaviour
{
    //バトルマネージャのインスタンス
    BattleMgrBase m_BtlMgrIns;
    int FirstAttack;

    //スクリプトの構築&初期化
    public void Init()
    {
        // Caches the battle manager singleton; WaitLoadOpponentObjectToBattleStart later calls
        // StartOpening on this cached instance, not on a fresh lookup.
        m_BtlMgrIns = BattleMgrBase.GetIns();
        GameMgr.GetIns().GetInputMgr().SetLayerMask(512);

        LocalLog.AccumulateLastTraceLog("StartBattleCoroutine ");
        // LoadOpponentObjects returns the effect whose IsEnd flag the coroutine polls, so the
        // opening only starts after that effect reports it has finished.
        StartCoroutine(WaitLoadOpponentObjectToBattleStart(m_BtlMgrIns.LoadOpponentObjects()));
    }

    /// <summary>
    /// バトル終了（即時）
    /// ※該当関数の呼び出し前にFade処理は入っている事が前提のため、Fade処理は入っていない
    /// </summary>
    /// <param name="MoveTo">遷移先のシーン</param>
    /// <param name="callback">コールバック</param>
    public void BattleEnd(UIManager.ViewScene MoveTo, Action callback = null)
    {
        ToolboxGame.UIManager.gameObject.SetActive(true);
        // The teardown below is only stored as OnChange here; it runs through the scene change
        // that UnloadAllResources requests, and that request is skipped when MoveTo is None.
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();

        // バトル終了時の処理
        param.OnChange = () =>
        {
            // バトル演出用のエフェクトコンテナを破棄
            GameMgr.GetIns().GetEffectMgr().DestroyBattleEffectContainer();

            // 敵を消す
            GameMgr.GetIns().GetDataMgr().ResetEnemyData();

            // バトル中で生成したオブジェクト群を全て削除
            BattleMgrBase.GetIns().DisposeBattleGameObj();
            GameMgr.GetIns().DestroyBattleManagements();
            GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);

            // 終了時の処理
            if (callback != null)
                callback();
        };

        // リソースの開放
        StartCoroutine(UnloadAllResources(MoveTo, param));
    }

    /// <summary>
    /// 全てのリソースを開放
    /// </summary>
    /// <param name="MoveTo"></param>
    /// <param name="param"></param>
    private IEnumerator UnloadAllResources(UIManager.ViewScene MoveTo = UIManager.ViewScene.None, UIManager.ChangeViewSceneParam param = null, Action callback = null)
    {
        // ログをクリア
        BattleLogManager.GetInstance().Clear();

        // エフェクトのクリアを行う
        GameMgr.GetIns().GetEffectMgr().ClearLastCacheEffect();

        // VFXのCoroutine停止
        StopAllTweens();

        // Yielding the unload operation suspends the coroutine until unused assets are released,
        // so the GC.Collect, the callback and the scene change all come after it.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (callback != null)
        {
            callback();
        }

        // 画面遷移を行う
        if (MoveTo != UIManager.ViewScene.None)
            UIManager.GetInstance().ChangeViewScene(MoveTo, param);
    }

    /// <summary>
    /// バトル終了（Fadeアウト付きのバージョン[リポストからの呼び出し専用]）
    /// </summary>
    /// <param name="callback"></param>
    public IEnumerator BattleEnd(Action callback = null)
    {
        // Release runs before the unload so that objects destroyed by BattleRelease are no longer
        // referenced and can be freed. The caller must drive this method with StartCoroutine, or
        // nothing after the first yield runs.
        BattleRelease();
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// バトルリソース開放処理
    /// </summary>
    public void BattleRelease()
    {
        UIManager.GetInstance().isRecoveryRetire = false;

        ToolboxGame.UIManager.gameObject.SetActive(true);
        GameMgr.GetIns().GetEffectMgr().DestroyBattleEffectContainer();
        GameMgr.GetIns().GetDataMgr().ResetEnemyData();

        // Checked here because this path can run when no battle manager exists; the OnChange
        // teardown in BattleEnd calls DisposeBattleGameObj without this check.
        if (null != BattleMgrBase.GetIns())
        {
            BattleMgrBase.GetIns().DisposeBattleGameObj();
        }

        GameMgr.GetIns().DestroyBattleManagements();
        GameMgr.GetIns().GetGameObjMgr().GetUIContainer().SetActive(false);
        BattleLogManager.GetInstance().Clear();

        GameMgr.GetIns().GetEffectMgr().ClearLastCacheEffect();

        StopAllTweens();
    }

    /// <summary>
    /// iTween停止処理
    /// </summary>
    private void StopAllTweens()
    {
        // A HashSet keeps each target once, so an object animated by three tweens gets one Stop
        // call instead of three. Targets are collected first and stopped afterwards, so the scan
        // is kept apart from the Stop calls.
        HashSet<GameObject> objectSet = new HashSet<GameObject>();
        for (int i = 0; i < iTween.tweens.Count; i++)
        {
            if (iTween.tweens[i] != null)
            {
                Hashtable hashTableTweenData = iTween.tweens[i];
                GameObject parentGameObj = (GameObject)hashTableTweenData["target"];
                if (parentGameObj != null)
                {
                    objectSet.Add(parentGameObj);
                }
            }
        }
        foreach (GameObject gameObj in objectSet)
        {
            if (gameObj != null)
            {
                iTween.Stop(gameObj);
            }
        }
        // Clearing the list also drops entries whose target was null and was never passed to Stop.
        iTween.tweens.Clear();
    }

    /// <summary>
    /// 対戦相手の生成を待つ
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitLoadOpponentObjectToBattleStart(VfxBase vfx)
    {
        // For a non-network battle FirstAttack is not assigned here and keeps whatever value the
        // field already holds, which is 0 on first use.
        if (GameMgr.GetIns().IsNetworkBattle)
        {
            FirstAttack = ToolboxGame.RealTimeNetworkBattle.isFirstPlayer();
        }

        // Checks once per frame; if the effect never sets IsEnd, StartOpening is never reached.
        while (!vfx.IsEnd)
        {
            yield return null;
        }

        LocalLog.AccumulateLastTraceLog("DecideFirstUser End ");

        m_BtlMgrIns.StartOpening(FirstAttack);
    }
}
