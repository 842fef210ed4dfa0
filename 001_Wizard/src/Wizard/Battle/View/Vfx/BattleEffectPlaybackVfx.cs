/*
 * Loads a battle effect through the battle resource manager, then runs whatever step the caller's
 * callback builds from the loaded effect. The load step is registered first, and after it a wait
 * step that blocks until the load callback fires. Inside that callback the playback step is built,
 * the wait is released, and the playback is appended to this same sequence. It therefore runs
 * after the wait.
 */
using Cute;
using System;
using Wizard.Battle.Resource;
using Wizard.Battle.View;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// エフェクト読み込みと再生を行う演出クラス
    /// </summary>
    public class BattleEffectPlaybackVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// BattleEffectPlaybackVfxクラスのコンストラクタ
        /// </summary>
        /// <param name="effectPath">演出エフェクトのパス</param>
        /// <param name="engineType">演出エフェクトの再生エンジンタイプ</param>
        /// <param name="sePath">演出エフェクトのSEパス</param>
        /// <param name="loadEndCallback">エフェクト読み込み完了時のコールバック</param>
        public BattleEffectPlaybackVfx(string effectPath, EffectMgr.EngineType engineType, string sePath, Func<EffectBattle, VfxBase> loadEndCallback)
        {
            // 読み込み待ち演出
            WaitCallbackVfx waitCallbackVfx = new WaitCallbackVfx();
            // 読み込み開始演出
            var loadVfx = BattleMgrBase.GetIns().BattleResourceMgr.LoadAndCreateEffectBattleInstance(effectPath, engineType, sePath,
                (eb) =>
                {
                    // エフェクト読み込みが終わったら演出再生を開始
                    var playbackVfx = loadEndCallback.Call(eb);
                    // Releasing the wait and registering the playback happen in the same callback.
                    // Because the playback is appended behind the wait, it runs right after the
                    // wait ends.
                    waitCallbackVfx.Callback();
                    this.Register(playbackVfx);
                });
            // エフェクト読み込みを開始し、読み込み待ちを行う
            this.Register(loadVfx);
            // Without this wait the sequence could end before the load callback adds the playback
            // step.
            this.Register(waitCallbackVfx);
        }
    }
}
