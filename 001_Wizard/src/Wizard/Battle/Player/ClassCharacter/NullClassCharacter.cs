/*
 * Stands in for a class character when there is none to show, and every member does nothing.
 * GameObject is null, so callers that use it must check for that. Each method that returns an
 * effect gives NullVfx.GetInstance() rather than null, so the result is still a VfxBase value.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Wizard.Battle.View.Vfx;
namespace Wizard.Battle.Player.ClassCharacter
{
    public class NullClassCharacter : IClassCharacter {
        public NullClassCharacter() {
        }


        public GameObject GameObject {
            get {
                return null;
            }
        }

        public VfxBase CreateLoadResouceVfx() {
            return NullVfx.GetInstance();
        }

        public void PlayMotion(ClassCharaPrm.MotionType motionType) {
        }

        public void ChangeFace(ClassCharaPrm.FaceType faceType) {
        }

        public void SetAnimationEnable(bool enable) {
        }

        public VfxBase CreateLoadVoiceResource(string voiceId) {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// forcePlay is accepted but has no effect here.
        /// </summary>
        public VfxBase PlayVoice(string voiceId, bool forcePlay= false) {
            return NullVfx.GetInstance();
        }

        public VfxBase ShowVoiceMessage(string text) {
            return NullVfx.GetInstance();
        }

        public VfxBase HideVoiceMessage() {
            return NullVfx.GetInstance();
        }

        public VfxBase ShowEnviromentMessage(string text) {
            return NullVfx.GetInstance();
        }

        public VfxBase HideEnviromentMessage() {
            return NullVfx.GetInstance();
        }
    }
}
