/*
 * Loads a 2D effect asset, makes an instance of it and hands the instance to a callback, all as
 * one sequence. The sequence waits for the resource to load, then creates and sets up the effect
 * in one instant step, and then blocks until the UI particle shader setup calls back. NowStep
 * records how far setup has got, and the derived class adds a sound cue to the object before the
 * caller's callback receives it.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// エフェクトをロードして表示する
    /// </summary>
    public class WaitLoadEffectVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">再生するエフェクト名</param>
        /// <param name="setEffectObject">生成したエフェクトオブジェクトを受け取る処理</param>
        public WaitLoadEffectVfx(string fileName, Action<GameObject> setEffectObject)
        {
            // Steps 0 to 2 are set while the sequence is being built; steps 3 to 6 are set only
            // when the instant step plays.
            NowStep = 0;
            FileName = fileName;
            // In recovery, or with an empty file name, nothing is registered: NowStep stays 0 and
            // the callback is never called.
            if (BattleMgrBase.GetIns().IsRecovery || fileName == string.Empty) return;
            var waitCallbackVfx = new WaitCallbackVfx();

            NowStep = 1;
            var effectPath = ResourcesManager.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D);

            NowStep = 2;
            // The load wait comes before the instant step, so the object load below runs only
            // after this resource has loaded.
            this.Register(new WaitLoadResourceVfx(effectPath));

            Register(InstantVfx.Create(() =>
            {
                NowStep = 3;
                // This call passes an extra true that the path lookup for the load wait does not
                // pass.
                var path = ResourcesManager.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D,
                    true);
                var res = ResourcesManager.LoadObject<GameObject>(path);
                var effectObject = UnityEngine.Object.Instantiate(res);

                NowStep = 4;
                // The new object is put under the effect manager's container before its Effect
                // component is added.
                effectObject.transform.parent = GameMgr.GetIns().GetEffectMgr().EffectContainer.transform;
                Effect effect = effectObject.AddComponent<Effect>();
                effect.Init(EffectMgr.EffectType.NONE, effectObject, string.Empty);

                NowStep = 5;
                // The callback completes waitCallbackVfx, which is registered after this step, so
                // the sequence holds until the shader setup finishes.
                GameMgr.GetIns().GetEffectMgr()
                    .SetUIParticleShader(new System.Collections.Generic.List<GameObject>() { effectObject }, () =>
                        {
                            //シェーダーの更新が波及する前に消えると編集がされないので待つ
                            //ここで待つことで改めてパーティクルの動く設定もしなくてよくなる
                            waitCallbackVfx.Callback();
                        }
                        , true);

                NowStep = 6;
                // The object is handed over inside the same instant step, which can be before the
                // shader callback has fired.
                setEffectObject(effectObject);
            }));
            // The callback object was created before the other steps, so it can be captured by the
            // instant step's closure and registered here as the final wait.
            Register(waitCallbackVfx);
        }

        public int NowStep { get; private set; }
        public string FileName { get; private set; }
    }

    public class WaitLoadEffectAndSetSeVfx : WaitLoadEffectVfx
    {
        // WaitLoadEffectVfxの派生でエフェクトにSEを設定する
        public WaitLoadEffectAndSetSeVfx(string fileName, string criSeName, Action<GameObject> setEffectObject) :
            base(fileName, (effectObject) =>
            {
                // In recovery this callback returns before the caller's callback runs, but in that
                // case the base class registers no steps anyway.
                if (BattleMgrBase.GetIns().IsRecovery) return;

                // The sound source is added only when there is an object and a non-empty SE name,
                // and its cueName is set from that name.
                if (effectObject != null && !string.IsNullOrEmpty(criSeName))
                {
                    var criAtomSource = effectObject.AddComponent<CriAtomSource>();
                    criAtomSource.cueName = criSeName;
                }

                // The caller's callback is always reached outside recovery, whether or not a sound
                // source was added.
                Cute.EventExtension.Call(setEffectObject, effectObject);
            })
        {
        }
    }
}
