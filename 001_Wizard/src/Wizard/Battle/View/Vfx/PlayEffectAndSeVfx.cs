/*
 * Extends the effect play step so that, once the base class has played the effect, any sound
 * source component on the effect object is started too. NowStep records how far Play got: 0 when
 * there was no effect object, 1 when the object had no sound source, 2 when the sound was started.
 * The constructors only pass their arguments on to the base class.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class PlayEffectAndSeVfx : PlayEffectVfx
    {
        public int NowStep { get; private set; }

        public PlayEffectAndSeVfx(
            Func<GameObject> getLoadedEffectObject
            , Transform baseTransform
            , bool isFollow = false
            , bool isFollowPosition = false
            , bool isFollowAll = false) :
            base(getLoadedEffectObject, baseTransform, isFollow, isFollowPosition, isFollowAll)
        {
        }

        public PlayEffectAndSeVfx(
            Func<GameObject> getLoadedEffectObject
            , Vector3 position
            , bool isFollow = false
            , bool isFollowPosition = false) :
            base(getLoadedEffectObject, position, isFollow, isFollowPosition)
        {
        }

        public PlayEffectAndSeVfx(
            Func<GameObject> getLoadedEffectObject
            , Func<Vector3> getPosition
            , bool isFollow = false
            , bool isFollowPosition = false) :
            base(getLoadedEffectObject, getPosition, isFollow, isFollowPosition)
        {
        }

        public override void Play()
        {
            base.Play();

            NowStep = 0;
            // _effectObject belongs to the base class and is checked only after base.Play has run.
            if (null == _effectObject)
            {
                return;
            }

            var se = _effectObject.GetComponent<CriAtomSource>();

            // Set before the null check on the sound source, so a value of 1 means the object
            // existed but may have had no sound.
            NowStep = 1;

            // SE再生
            if (null != se)
            {
                NowStep = 2;
                se.Play();
            }
        }
    }
}
