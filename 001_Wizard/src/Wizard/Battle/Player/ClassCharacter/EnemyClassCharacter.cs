/*
 * Supplies the enemy-side settings for the class character, each member overriding a hook in
 * ClassCharacterBase: where the character sits, how it is rotated, mirrored and layered, which
 * texture it uses, and which chara and skin IDs the data manager holds for the enemy. Loading gets
 * one extra step that resizes the hit collider. UI setup anchors a widget to the battle camera and
 * moves the enemy's EP and PP panels under it.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Wizard.Battle.View.Vfx;
namespace Wizard.Battle.Player.ClassCharacter
{
    public class EnemyClassCharacter : ClassCharacterBase {
        /// <summary>
        /// Local position given to the PP panel once AttachOtherUI has reparented it under the
        /// anchor widget.
        /// </summary>
        private readonly Vector3 PP_PANEL_POSITION = new Vector3(0, -34.22f, -29.25f);

        /// <summary>
        /// Used only by SetUpAnchor; the two offsets below are NGUI anchor pixel offsets.
        /// </summary>
        private readonly Vector3 WIDGET_POSITION = new Vector3(0, 490, 30);
        private readonly int WIDGET_OFFSET_TOP = -1162;
        private readonly int WIDGET_OFFSET_BOTTOM = 195;

        public EnemyClassCharacter() {
        }

        /// <summary>
        /// Wraps the base load in a sequence and registers the collider resize after it, so the
        /// resize is queued behind loading rather than run when this method is called.
        /// </summary>
        public override VfxBase CreateLoadResouceVfx() {
            var sequential_vfx_player = SequentialVfxPlayer.Create();
            sequential_vfx_player.Register(base.CreateLoadResouceVfx());
            sequential_vfx_player.Register(InstantVfx.Create(() => {
                // Transform.Find returns null when there is no child named Collider, so this step
                // fails if the loaded object has none.
                GameObject.transform.Find("Collider").gameObject.GetComponent<BoxCollider>().size = new Vector3(3.8f, 3.9f, 0.2f);
            }));
            return sequential_vfx_player;
        }

        protected override Vector3 MessagePosition
        {
            get
            {
                // The message sits 0.30 below the start position on Y; for example, (0, 1, 0)
                // becomes (0, 0.70, 0).
                return _initPosition + new Vector3(0, -0.30f, 0);
            }
        }

        protected override string GetTagName() {
            return "Enemy";
        }

        /// <summary>
        /// Ignores the rotation passed in and always returns Euler(0, -180, 180).
        /// </summary>
        protected override Quaternion ConvertBackPanelRotation(Quaternion originalRotation) {
            return Quaternion.Euler(0, -180, 180);
        }

        protected override Vector3 GetPosition() {
            return Global.CLASS_BATTLE_POSITION_ENEMY;
        }

        protected override void SetUpAnchor(GameObject o) {
            o.transform.localPosition = WIDGET_POSITION;
            UIWidget uiWidget = o.AddComponent<UIWidget>();
            // In NGUI, relative 1 is the top edge of the target and 0.5 its centre, so the
            // widget's top sits 1162 px below the camera's top and its bottom 195 px above the
            // camera's centre.
            uiWidget.topAnchor.relative = 1;
            uiWidget.topAnchor.absolute = WIDGET_OFFSET_TOP;
            // Transform.Find returns null when the container has no Camera child, which leaves
            // both anchors without a target.
            Transform cameraTransform = BattleMgrBase.GetIns().Battle3DContainer.transform.Find("Camera");
            uiWidget.topAnchor.target = cameraTransform;
            uiWidget.bottomAnchor.target = cameraTransform;
            uiWidget.bottomAnchor.relative = 0.5f;
            uiWidget.bottomAnchor.absolute = WIDGET_OFFSET_BOTTOM;
        }

        protected override void AttachOtherUI(GameObject o) {
            // The EP panel is moved as it is; only the PP panel gets an explicit local position.
            BattleMgrBase.GetIns().BattleEnemy.BattleView.EpPanel.transform.parent = o.transform;
            // The as-cast yields null when the enemy's status panel is some other type, and the PP
            // panel then keeps its current parent.
            var statusPanel = BattleMgrBase.GetIns().BattleEnemy.StatusPanelControl as EnemyStatusPanelControl;
            if(statusPanel != null) {
                statusPanel.ChangePPPanelParent(o.transform, PP_PANEL_POSITION);
            }
        }

        protected override Vector3 GetSpinePosition() {
            return new Vector3(0, -0.40f, 0);
        }

        protected override Vector3 GetMaskImagePosition() {
            return new Vector3(0, 0.04f , 0);
        }

        protected override Vector3 GetShieldPosition() {
            return new Vector3( 1.86f, 0.48f, 0);
        }

        protected override Vector3 GetLifeIconPosition() {
            return new Vector3(0, 0, 0.1f);
        }

        protected override string GetTextureName() {
            return "mt_Encampment_Chara_1_Rev";
        }

        protected override Quaternion GetMaskImageRotation() {
            return Quaternion.Euler(new Vector3(0, 0, 180));
        }

        protected override Vector3 ConvertSpineScale(Vector3 originalScale) {
            // リバースの場合はXをマイナスする
            if (GameMgr.GetIns().GetDataMgr().GetEnemyBattleSkillReverse() == 1) {
                return new Vector3(-originalScale.x, originalScale.y, originalScale.z);
            }
            return originalScale;
        }

        protected override int GetSpineSortingOrder() {
            return -1;
        }

        protected override int GetMaskSortingOrder() {
            return -1;
        }

        protected override int GetEmoteLabelDepth() {
            return 0;
        }

        /// <summary>
        /// The chara and skin IDs are read from the data manager's enemy values on every call and
        /// are not cached.
        /// </summary>
        protected override int GetCharaId() {
            return GameMgr.GetIns().GetDataMgr().GetEnemyCharaId();
        }

        protected override int GetSkinId() {
            return GameMgr.GetIns().GetDataMgr().GetEnemySkinId();
        }

        protected override int GetStencil() {
            return 2;
        }
    }
}
