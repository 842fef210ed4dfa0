/*
 * A button that tints its UIShaderSprite with an overlay shader while its BoxCollider is enabled,
 * and draws with a plain shader otherwise. Initialization finds the components and both shaders,
 * picks one from the collider state, and hooks SetMaterialParameter into the sprite's render
 * callback. On each render, the shader is swapped if the collider state changed, and the overlay
 * strength chosen by SetState is written to the material.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 上にスプライトを重ねる機能を備えたボタン.
    /// UIShaderSprite をアタッチする必要があります.
    /// </summary>
    [RequireComponent(typeof(UIShaderSprite))]
    public class UIColorOverlayButton : UIButton
    {
        #region Constants

        private const string SHADER_NAME_COLOR_OVERLAY = "Dortedor/Sprite/SpriteColorOverlay";
        private const string SHADER_NAME_DEFAULT = "Unlit/JongTransparent Colored";

        #endregion


        #region Inspector

        /// <summary>
        /// Overlay strength when not pressed, 0 unless set. _overlayRatioOn is the strength used
        /// while pressed.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        float _overlayRatioOff;
        [SerializeField, Range(0f, 1f)]
        float _overlayRatioOn = 0.3f;

        #endregion


        #region CachedComponents

        UIShaderSprite _sprite;
        BoxCollider _boxCollider;

        #endregion


        #region OverlayShader

        Shader _overlayShader;
        Shader _defaultShader;
        float _overlayRatio; // 重ねる際の彩度. 0f～1f
        bool _isEnabledPrev; // 有効かどうかの記憶

        #endregion


        #region UnityMethods

        protected override void OnInit()
        {
            base.OnInit();
            InitSprite();
        }

        #endregion


        #region InitProcess

        /// <summary>スプライト関係の初期化を行います</summary>
        void InitSprite()
        {

            _sprite = this.gameObject.GetComponent<UIShaderSprite>();
            // Any missing piece logs an error and returns before onRender is hooked, so this
            // button then never updates the material.
            if (_sprite == null)
            {
                Debug.LogError("UIShaderSprite not found");
                return;
            }

            _boxCollider = this.gameObject.GetComponent<BoxCollider>();
            if (_boxCollider == null)
            {
                Debug.LogError("BoxCollider not found");
                return;
            }

            _overlayShader = Shader.Find(SHADER_NAME_COLOR_OVERLAY);
            if (_overlayShader == null)
            {
                Debug.LogError(string.Format("shader not found : {0}", SHADER_NAME_COLOR_OVERLAY));
                return;
            }
            _defaultShader = Shader.Find(SHADER_NAME_DEFAULT);
            if (_defaultShader == null)
            {
                Debug.LogError(string.Format("shader not found : {0}", SHADER_NAME_DEFAULT));
                return;
            }

            SetShader(_boxCollider.enabled);

            _sprite.onRender = SetMaterialParameter;
        }

        /// <summary>シェーダを入れ替えます</summary>
        /// <param name="isColliderEnabled">スプライトにかかっている有効なコライダー</param>
        void SetShader(bool isColliderEnabled)
        {
            if (isColliderEnabled)
            {
                _sprite.SetShader(_overlayShader);
            }
            else
            {
                // The plain shader is set with isSharedMaterial false, unlike the overlay call,
                // which uses SetShader's default.
                _sprite.SetShader(_defaultShader, isSharedMaterial: false);
            }

            // Remembered so SetMaterialParameter can tell when the collider state has changed.
            _isEnabledPrev = isColliderEnabled;
        }

        #endregion


        #region SetMatParams

        /// <summary>マテリアルにパラメータを登録します</summary>
        /// <param name="material">対象のマテリアル</param>
        void SetMaterialParameter( Material material )
        {
            // Checked on every render, so enabling or disabling the collider at runtime switches
            // shaders on the next draw.
            bool isColliderEnabled = _boxCollider.enabled;
            if (isColliderEnabled != _isEnabledPrev)
            {
                SetShader(isColliderEnabled);
            }

            // _OverlayRatio is only written while the overlay shader is in use.
            if (isColliderEnabled)
            {
                material.SetFloat("_OverlayRatio", _overlayRatio);
            }
        }

        #endregion


        #region ButtonState

        public override void SetState(State state, bool immediate)
        {
            base.SetState(state, immediate);
            // Only Pressed uses _overlayRatioOn (default 0.3); every other state uses
            // _overlayRatioOff.
            _overlayRatio = ( state != State.Pressed ) ? _overlayRatioOff : _overlayRatioOn;
        }

        #endregion

    }
}
