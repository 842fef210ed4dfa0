/*
 * Wraps one effect that carries its own sound into a vfx with a loading phase and a main phase.
 * The loading step hands the loaded object to a callback that stores it in a captured local. The
 * play step reads that local through a getter, so the object is looked up only when the main phase
 * runs. The main phase runs the effect alongside a wait of the given length. During recovery
 * nothing is registered and both data properties stay null.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    
    public class LoadAndPlayEffectVfx : VfxWithLoadingSequential
    {
        /// <summary>
        /// The effect file name and the sound name joined by a space; it is set even during
        /// recovery.
        /// </summary>
        public string LoadFileName { get; private set; }
        public WaitLoadEffectAndSetSeVfx WaitLoadEffectAndSetSeVfxData { get; private set; }

        // エフェクト生成を追加
        public PlayEffectAndSeVfx PlayEffectAndSeVfxData { get; private set; }

        public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform, float waitTime = 0f)
        {
            // The transform's position is wrapped in a getter rather than copied at construction.
            Setup(fileName, criSeName, () => baseTransform.position, waitTime);
        }

        public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform, float waitTime, bool isFollowAll)
        {
            Setup(fileName, criSeName, baseTransform, waitTime, isFollowAll);
        }

        public LoadAndPlayEffectVfx(string fileName, string criSeName, Vector3 position, float waitTime)
        {
            // A fixed position is captured here, so the effect's position cannot change
            // afterwards.
            Setup(fileName, criSeName, () => position, waitTime);
        }

        public LoadAndPlayEffectVfx(string fileName, string criSeName, Func<Vector3> getPosition, float waitTime)
        {
            Setup(fileName, criSeName, getPosition, waitTime);
        }

        private void Setup(string fileName, string criSeName, Func<Vector3> getPosition, float waitTime)
        {
            LoadFileName = fileName + " " + criSeName;

            if (BattleMgrBase.GetIns().IsRecovery)
            {
                // できればここは通したくない
                return;
            }

            // Shared by the two closures below: the loader's callback writes it and the player's
            // getter reads it, so it stays null until loading has delivered an object.
            GameObject effectGameObject = null;

            WaitLoadEffectAndSetSeVfxData = new WaitLoadEffectAndSetSeVfx(fileName, criSeName,
                e => effectGameObject = e);
            RegisterToLoadingVfx(WaitLoadEffectAndSetSeVfxData);

            PlayEffectAndSeVfxData = new PlayEffectAndSeVfx(() => effectGameObject, getPosition);

            // The effect play and a wait of waitTime seconds are siblings in one parallel set;
            // with the default of 0 the wait adds no time.
            RegisterToMainVfx(
                ParallelVfxPlayer.Create(
                    PlayEffectAndSeVfxData,
                    WaitVfx.Create(waitTime)));
        }

        /// <summary>
        /// Same as the getter-based Setup, except that the transform itself is passed on with
        /// isFollowAll and both other follow flags false.
        /// </summary>
        private void Setup(string fileName, string criSeName, Transform transform, float waitTime, bool isFollowAll)
        {
            LoadFileName = fileName + " " + criSeName;

            if (BattleMgrBase.GetIns().IsRecovery)
            {
                //できればここは通したくない
                return;
            }

            GameObject effectGameObject = null;

            WaitLoadEffectAndSetSeVfxData = new WaitLoadEffectAndSetSeVfx(fileName, criSeName,
                e => effectGameObject = e);
            RegisterToLoadingVfx(WaitLoadEffectAndSetSeVfxData);

            PlayEffectAndSeVfxData = new PlayEffectAndSeVfx(() => effectGameObject, transform, false, false, isFollowAll);

            RegisterToMainVfx(
                ParallelVfxPlayer.Create(
                    PlayEffectAndSeVfxData,
                    WaitVfx.Create(waitTime)));
        }
    }
}
