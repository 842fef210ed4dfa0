/*
 * Card view contract for a class character, extending IBattleCardView. It adds the IClassCharacter
 * it shows, frame start calls and motion queries by clip time and by ClassCharaPrm.MotionType. It
 * also adds clearing of the Spine object and a normal-label toggle.
 */
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.View
{
    public interface IClassBattleCardView : IBattleCardView
    {
        /// <summary>
        /// Read-only here, because the interface exposes no way to replace the class character.
        /// </summary>
        IClassCharacter ClassCharacter { get; }

        //============================================================
        // フレームの表示開始
        //============================================================
        void StartOutFrame();

        //============================================================
        // フレームを消す
        //============================================================
        void StartIntoFrame();

        //============================================================
        // モーション再生位置取得
        //============================================================
        float GetCurrentClipTime();

        //============================================================
        // モーション取得
        //============================================================
        bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType);

        //============================================================
        // スパインオブジェクト消す
        //============================================================
        void ClearSpineObject();

        void SetNormalLabelEnable(bool isEnable);
    }
}
