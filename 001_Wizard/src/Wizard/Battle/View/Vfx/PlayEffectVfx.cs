/*
 * Starts an already loaded effect object at a position, and can keep it following a target. Play
 * fetches the object, places it, starts it and reports the step ended at once. After that the
 * object's lifetime is tracked apart from IsEnd, through UpdateEffect, which can move it after the
 * target and destroys it once its Effect stops playing, setting IsEffectEnd. In recovery the
 * constructors and Play return early, so no effect is shown.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class PlayEffectVfx : VfxBase, IEffectVfx
    {
        //ターゲットの位置を追尾するフラグ
        public bool IsFollow { get; private set; }

        //位置取得関数で位置を追尾するフラグ
        public bool IsFollowPosition { get; private set; }

        //ターゲットの位置・スケール・回転を追尾するフラグ
        public bool IsFollowAll { get; private set; }

        //エフェクト消滅フラグ
        public bool IsEffectEnd { get; private set; }

        //ロードエフェクトオブジェクトを取るための関数
        Func<GameObject> _getLoadedEffectObject;

        //エフェクトオブジェクト
        protected GameObject _effectObject;

        //エフェクトの取得
        Effect _effect;

        //エフェクトをつける対象
        Transform _targetTransform;

        //エフェクトの固定位置
        Func<Vector3> _getPosition;


        /// <summary>
        /// エフェクトオブジェクトの再生
        /// </summary>
        public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Transform baseTransform, bool isFollow = false,
            bool isFollowPosition = false, bool isFollowAll = false)
        {
            // During recovery this returns before any flag, target or delegate is set.
            if (BattleMgrBase.GetIns().IsRecovery) return;
            IsFollow = isFollow;
            IsFollowPosition = isFollowPosition;
            IsFollowAll = isFollowAll;
            _targetTransform = baseTransform;
            // The position is read from the transform when Play runs, not when the effect is
            // built, so a moving target is placed where it is at start time.
            Setup(getLoadedEffectObject, () => baseTransform.position);
        }

        public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Vector3 position, bool isFollow = false,
            bool isFollowPosition = false)
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;
            IsFollow = isFollow;
            IsFollowPosition = isFollowPosition;
            _targetTransform = null;
            // The position is captured once here, so following by position keeps putting the
            // effect back at this fixed point. This constructor never sets IsFollowAll.
            Setup(getLoadedEffectObject, () => position);
        }

        public PlayEffectVfx(Func<GameObject> getLoadedEffectObject, Func<Vector3> getPosition,
            bool isFollow = false, bool isFollowPosition = false)
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;
            IsFollow = isFollow;
            IsFollowPosition = isFollowPosition;
            _targetTransform = null;
            // There is no target transform here, so only IsFollowPosition can move the effect, and
            // only by calling getPosition again.
            Setup(getLoadedEffectObject, getPosition);
        }

        private void Setup(Func<GameObject> getLoadedEffectObject, Func<Vector3> getPosition)
        {
            // Setup repeats the recovery check, so in recovery the delegates stay null even if it
            // is called on its own.
            if (BattleMgrBase.GetIns().IsRecovery) return;
            _getLoadedEffectObject = getLoadedEffectObject;
            _getPosition = getPosition;
        }

        #region Instance

        /// <summary>
        /// エフェクトオブジェクトを表示して再生開始
        /// </summary>
        public override void Play()
        {
            if (BattleMgrBase.GetIns().IsRecovery) return;
            base.Play();

            // The loader is called at Play time; a null result ends the step, and UpdateEffect
            // then reports the effect ended.
            _effectObject = _getLoadedEffectObject();
            if (_effectObject == null)
            {
                // This path ends without starting anything, so a lost object never blocks the step
                // that follows it.
                IsEnd = true; // INSTANCEが失われているVFXの場合は何もしない
                return;
            }
            _effectObject.SetActive(true);
            _effectObject.transform.position = _getPosition();
            _effect = _effectObject.GetComponent<Effect>();
            _effect.Play();
            // IsEnd becomes true right after the effect starts; the effect keeps playing while
            // IsEffectEnd stays false.
            IsEnd = true;
        }

        /// <summary>
        /// エフェクトオブジェクトの更新
        /// </summary>
        public void UpdateEffect()
        {
            // UpdateEffect needs Play to have run, because without it the object is null and the
            // effect is only marked as ended.
            if (_effectObject == null)
            {
                IsEffectEnd = true; // INSTANCEが失われているVFXの場合は何もしない
                return;
            }
            FollowTarget();
            // Following is applied before the removal check, so the object is moved in the same
            // update in which it may be destroyed.
            RemoveCheck();
        }

        /// <summary>
        /// エフェクト再生終了後にオブジェクトの削除
        /// </summary>
        public void RemoveCheck()
        {
            if (_effect.IsPlay()) return;
            DestroyEffect();
        }

        /// <summary>
        /// エフェクトオブジェクトをターゲットを追尾
        /// </summary>
        public void FollowTarget()
        {
            // The checks run in order and each later one overwrites the position set by the one
            // before: target position first, then getPosition, then the full target transform.
            if (IsFollow && _targetTransform != null) _effectObject.transform.position = _targetTransform.position;
            if (IsFollowPosition && _getPosition != null)
                _effectObject.transform.position = _getPosition();
            if (IsFollowAll && _targetTransform != null)
            {
                _effectObject.transform.position = _targetTransform.position;
                // Scale is the target's local scale divided by 1.2, so a target scale of 1.2 gives
                // the effect a scale of 1.
                _effectObject.transform.localScale = _targetTransform.localScale / 1.2f;
                _effectObject.transform.rotation = _targetTransform.rotation;
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// エフェクトオブジェクトを削除
        /// </summary>
        public void DestroyEffect()
        {
            // The GameObject holding the Effect component is destroyed, and IsEffectEnd is set so
            // that updating can stop.
            UnityEngine.Object.Destroy(_effect.gameObject);
            IsEffectEnd = true;
        }

        #endregion
    }
}
