/*
 * Class card view whose members return null, 0 or false and do nothing else, built on
 * NullBattleCardView so that code expecting IClassBattleCardView can run without a real class
 * character.
 */
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.View
{
    public class NullClassBattleCardView : NullBattleCardView, IClassBattleCardView
    {
        public NullClassBattleCardView(BuildInfo buildInfo) : base(buildInfo)
        {
        }


        /// <summary>
        /// Null here: callers must not dereference ClassCharacter on this view.
        /// </summary>
        public IClassCharacter ClassCharacter { get { return null; } }

        /// <summary>
        /// FrameOutを開始する
        /// </summary>
        public void StartOutFrame()
        {
        }

        /// <summary>
        /// NormalFrameを開始する(フレイム表示)
        /// </summary>
        public void StartIntoFrame()
        {
        }

        /// <summary>
        /// 現在のクリップ再生時間を取得
        /// </summary>
        public float GetCurrentClipTime()
        {
            // Always reports a clip time of 0.
            return 0;
        }

        public bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            // No clip ever matches.
            return false;
        }

        /// <summary>
        /// Spineオブジェクトを削除する処理
        /// </summary>
        public void ClearSpineObject()
        {
        }

    }
}
