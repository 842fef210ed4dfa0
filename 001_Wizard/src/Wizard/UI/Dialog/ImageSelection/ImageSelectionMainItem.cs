/*
 * One entry in the image selection grid: a texture or sprite image, a name, extra text labels, and
 * optional "selected" and "new" marks with tweens. Each serialized part is null-checked before
 * use, except the text labels. Awake caches the mark tweens, so mark setters must run after Awake.
 * Callers supply click and drag handlers through SetColliderCallback, which lets dragging on an
 * item also move the page.
 */
using Cute;
using UnityEngine;

namespace Wizard.UI.Dialog.ImageSelection
{
    public class ImageSelectionMainItem : MonoBehaviour
    {
        // テクスチャ or 画像イメージ
        [SerializeField] private GameObject _obj_collider;
        [SerializeField] private UITexture _tex_main;
        [SerializeField] private UISprite _sprite_main;
        [SerializeField] private UILabel _label_name;

        [SerializeField] private UILabel[] _textLabels;

        // 決定中 or 未取得？マーク
        [SerializeField] private GameObject _obj_selectMark;
        [SerializeField] private GameObject _obj_newMark;

        private TweenAlpha _tweenAlpha_selectMark;
        private TweenPosition _tweenPos_newMark;
        private TweenAlpha _tweenAlpha_newMark;

        /// <summary>
        /// Tweens are looked up only for marks that exist, matching the null checks in the mark
        /// setters.
        /// </summary>
        void Awake()
        {
            if (_obj_selectMark != null)
                _tweenAlpha_selectMark = _obj_selectMark.GetComponent<TweenAlpha>();

            if (_obj_newMark != null)
            {
                _tweenPos_newMark = _obj_newMark.GetComponent<TweenPosition>();
                _tweenAlpha_newMark = _obj_newMark.GetComponent<TweenAlpha>();
            }
        }

        // コライダ設定用関数
        public void SetColliderCallback(UIEventListener.VoidDelegate onClick, UIEventListener.VoidDelegate onDragStart,
            UIEventListener.VectorDelegate onDrag)
        {
            if (_obj_collider == null)
                return;

            var collider = _obj_collider;
            var currentEL = UIEventListener.Get(collider);
            // Assignment replaces any handlers set earlier on this collider.
            currentEL.onClick = onClick;
            currentEL.onDragStart = onDragStart;
            currentEL.onDrag = onDrag;
        }

        // テクスチャ設定用関数
        public void SetMainTexture(Texture texture)
        {
            if (_tex_main != null)
                _tex_main.mainTexture = texture;
        }

        public void SetActiveMainSprite(bool isActive)
        {
            if (_sprite_main == null) return;
            if (_sprite_main.gameObject.activeSelf != isActive)
                _sprite_main.gameObject.SetActive(isActive);
        }

        // テクスト／スプライトに表示するテキストを設定

        // 名前表示
        public void SetName(string name)
        {
            if (_label_name != null)
                _label_name.SetWrapText(name);
        }

        // テキスト表示
        public void SetTexts(string[] texts)
        {
            // A null array blanks every label; otherwise entry i goes to label i, and labels past
            // the array's length keep their previous text.
            if (texts == null)
            {
                ClearTexts();
                return;
            }

            for (int i = 0; i < texts.Length; ++i)
                _textLabels[i].text = texts[i];
        }

        private void ClearTexts()
        {
            for (int i = 0; i < _textLabels.Length; ++i)
                _textLabels[i].text = string.Empty;
        }

        // 決定中マーク

        public void SetActiveSelectMark(bool isActive)
        {
            if (_obj_selectMark == null)
                return;

            if (_obj_selectMark.activeSelf != isActive)
                _obj_selectMark.SetActive(isActive);

            // The select mark's alpha ping-pongs while active.
            if (isActive)
                _tweenAlpha_selectMark.PlayPingPong(false);
        }

        //未取得マーク

        public void SetActiveNewMark(bool isActive)
        {
            if (_obj_newMark == null)
                return;

            if (_obj_newMark.activeSelf != isActive)
                _obj_newMark.SetActive(isActive);

            // The new mark's movement and fade restart from the beginning on each activation, even
            // if it was already visible.
            if (isActive)
            {
                _tweenPos_newMark.ResetToBeginning();
                _tweenPos_newMark.PlayForward();
                _tweenAlpha_newMark.ResetToBeginning();
                _tweenAlpha_newMark.PlayForward();
            }
        }
    }
}
