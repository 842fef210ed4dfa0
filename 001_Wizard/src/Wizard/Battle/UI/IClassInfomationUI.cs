/*
 * Contract for a player's class information panel. It can show the panel, with the effect on
 * unless playEffect is false, and hide it. It loads the panel's resources from a parent Transform
 * and an isPlayer flag and returns a VfxBase. It also wires listeners to a BattlePlayerBase,
 * restores state for recovery, and exposes the panel's GameObject.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Player;

namespace Wizard.Battle.UI
{
    public interface IClassInfomationUI
    {
        /////////////////////////////////////////////////////
        //●インフォメーション表示
        /////////////////////////////////////////////////////
        void ShowInfomation(bool playEffect = true);

        /////////////////////////////////////////////////////
        //●インフォメーション終了
        /////////////////////////////////////////////////////
        void HideInfomation();

        /////////////////////////////////////////////////////
        //●リソース読み込み
        /////////////////////////////////////////////////////
        VfxBase LoadResources(Transform parent, bool isPlayer);

        /////////////////////////////////////////////////////
        //●セットアップイベントリスナー
        /////////////////////////////////////////////////////
        void SetUpEvent(BattlePlayerBase player);

        /////////////////////////////////////////////////////
        //●リカバリー用
        /////////////////////////////////////////////////////
        void Recovery();

        /////////////////////////////////////////////////////
        //●UIゲームオブジェクト取得
        /////////////////////////////////////////////////////
        GameObject GetInfomationUI();

        /// <summary>
        /// The selected and touchable states are bool setters only, and this interface has no
        /// getter to read either one back.
        /// </summary>
        void SetIsSelect(bool flg);

        void SetTouchble(bool flg);
    }
}
