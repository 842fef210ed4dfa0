/*
 * Inert EmotionTouchProcessor: every override returns NullVfx and CheckIsEnd is true at once, so a
 * touch passes through without showing or playing anything. The base constructor still stores its
 * arguments, always in non-keyboard mode. Because End is overridden, OnEmotion is never raised.
 */
using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{

    public class NullEmotionTouchProcessor : EmotionTouchProcessor
    {
        public NullEmotionTouchProcessor(
            IPlayerEmotion emotion,
            Resource.IBattleResourceMgr resourceMgr,
            TouchControl touchControl,
            InputMgr inputMgr,
            VfxMgr emotionVfxMgr) : base(emotion, resourceMgr, touchControl, inputMgr, emotionVfxMgr, false)
        { }


        public override VfxBase Start()
        { return NullVfx.GetInstance(); }

        public override VfxBase Update(float dt, Camera camera)
        { return NullVfx.GetInstance(); }

        public override VfxWith<ITouchProcessor> End()
        { return new VfxWith<ITouchProcessor>(NullVfx.GetInstance()); }

        public override bool CheckIsEnd()
        { return true; }
    }
}
