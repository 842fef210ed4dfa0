/*
 * Supplies the local player's side of the class character. It returns fixed values for tag,
 * positions, sort orders and stencil, and reads the player's character and skin ids from the data
 * manager. The base class calls these while building the character. SetUpAnchor anchors the new
 * root to the battle 3D container, and AttachOtherUI moves the EP panel under it.
 */
using UnityEngine;

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// 自身用のクラスキャラ表示関連
    /// </summary>
    public class PlayerClassCharacter : ClassCharacterBase
    {
        /// <summary>
        /// Messages sit at the horizontal center and 5% up the screen; on 1920×1080 that is screen
        /// point (960, 54), converted to world space by the UI camera.
        /// </summary>
        private readonly float ScreenWidthFraction = 0.5f;
        private readonly float ScreenHeightFraction = 0.05f;

        /// <summary>
        /// Local position of the root before the anchors are applied.
        /// </summary>
        readonly Vector3 WIDGET_POSITION = new Vector3( 0.0f , -460.0f, 30.0f ); // 設定ファイルもいじってるので注意

        /// <summary>
        /// Both anchors use relative 0, so both edges are measured from the container's bottom
        /// edge, giving a widget 171 − 71 = 100 units tall.
        /// </summary>
        readonly int WIDGET_OFFSET_BOTTOM = 71;
        readonly int WIDGET_OFFSET_TOP = 171;

        protected override Vector3 MessagePosition
        {
            get
            {
                return UIManager.GetInstance().getCamera().ScreenToWorldPoint(new Vector3(Screen.width * ScreenWidthFraction, Screen.height * ScreenHeightFraction, 0.0f));
            }
        }

        protected override string GetTagName()
        {
            return "Player";
        }

        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation)
        {
            return originalRotation;
        }

        protected override Vector3 GetPosition()
        {
            return Global.CLASS_BATTLE_POSITION_PLAYER;
        }

        protected override void SetUpAnchor(GameObject o)
        {
            o.transform.localPosition = WIDGET_POSITION;

            UIWidget widget = o.AddComponent<UIWidget>();

            widget.bottomAnchor.relative = 0.0f;
            widget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;

            Transform anchorTransform = BattleMgrBase.GetIns().Battle3DContainer.transform;
            widget.bottomAnchor.target = anchorTransform;

            widget.topAnchor.target = anchorTransform;
            widget.topAnchor.relative = 0.0f;
            widget.topAnchor.absolute = WIDGET_OFFSET_TOP;
        }

        protected override void AttachOtherUI(GameObject o)
        {
            GameObject epPanel = BattleMgrBase.GetIns().BattlePlayer.BattleView.EpPanel;
            // The EP panel is reparented under the root so it moves with it.
            epPanel.transform.parent = o.transform;
        }

        protected override Vector3 GetSpinePosition()
        {
            return Vector3.zero;
        }

        protected override Vector3 GetMaskImagePosition()
        {
            return new Vector3(0.0f, 0.12f, 0.0f);
        }

        protected override Vector3 GetShieldPosition()
        {
            return new Vector3(2.0f, 1.7f, 0.0f);
        }

        protected override Vector3 GetLifeIconPosition()
        {
            return new Vector3(0.0f, 0.0f, 0.1f);
        }

        protected override string GetTextureName()
        {
            return "mt_Encampment_Chara_1";
        }

        protected override Quaternion GetMaskImageRotation()
        {
            return Quaternion.identity;
        }

        /// <summary>
        /// Player side keeps the prefab's own scale.
        /// </summary>
        protected override Vector3 ConvertSpineScale(Vector3 originalScale)
        {
            return originalScale;
        }

        protected override int GetSpineSortingOrder()
        {
            return -2;
        }

        protected override int GetMaskSortingOrder()
        {
            return -2;
        }

        protected override int GetEmoteLabelDepth()
        {
            return 42;
        }

        protected override int GetCharaId()
        {
            // Character and skin ids come from the player's data, not from the battle.
            return GameMgr.GetIns().GetDataMgr().GetPlayerCharaId();
        }

        protected override int GetSkinId()
        {
            return GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
        }

        protected override int GetStencil()
        {
            return 3;
        }
    }
}
