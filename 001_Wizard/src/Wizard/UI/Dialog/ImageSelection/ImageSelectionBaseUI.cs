/*
 * Shared view for a paged image selection dialog: a panel holding items, previous and next page
 * buttons, and category and page labels. Callers add item objects under the panel, attach drag and
 * press handlers, and toggle the page buttons and labels as pages change. The public tuning values
 * for page movement, timing and drag thresholds are not read in this class; they are exposed for
 * the code driving the paging.
 */
using UnityEngine;

namespace Wizard.UI.Dialog.ImageSelection
{
    public class ImageSelectionBaseUI : MonoBehaviour
    {
        [SerializeField] private GameObject _obj_panel;
        [SerializeField] private GameObject _obj_toPrevPageBtn;
        [SerializeField] private GameObject _obj_toNextPageBtn;

        [SerializeField] private UILabel _label_category;

        [SerializeField] private UILabel _label_headline_page;
        [SerializeField] private UILabel _label_page;

        /// <summary>
        /// Distances in local units and times in seconds for page slide-in and slide-out.
        /// </summary>
        [SerializeField] public float _pageAppearMovingDist = 1100.0f;
        [SerializeField] public float _pageDisappearMovingDist = 1100.0f;
        [SerializeField] public float _pageAppearTime = 0.4f;
        [SerializeField] public float _pageDisappearTime = 0.15f;
        /// <summary>
        /// Drag distance and press duration that callers treat as thresholds for changing pages.
        /// </summary>
        [SerializeField] public float _dragDistForChangePage = 30.0f;
        [SerializeField] public float _pressTimeForChangePage = 0.4f;

        void Awake()
        {
            // The page headline is fixed text loaded once from system text.
            _label_headline_page.text = Data.SystemText.Get("Profile_0016");
        }

        public GameObject AddChildToPanel(GameObject child)
        {
            // Children are parented to the panel so they share its drag handling.
            return NGUITools.AddChild(_obj_panel, child);
        }

        // Panel用コールバック設定関数
        public void SetPanelCallback(UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
        {
            var panelColliderEL = UIEventListener.Get(_obj_panel);
            // Assignment replaces any earlier handlers on the panel rather than adding to them.
            panelColliderEL.onDragStart = onDragStart;
            panelColliderEL.onDrag = onDrag;
        }

        // 前のページ遷移ボタン用関数
        public void SetActivePrevPageBtn(bool isActive)
        {
            _obj_toPrevPageBtn.SetActive(isActive);
        }

        public void SetPrevPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            var collider = _obj_toPrevPageBtn;
            // The press handler receives true on press and false on release.
            UIEventListener.Get(collider).onPress = onPress;
        }

        // 次のページ遷移ボタン用関数
        public void SetActiveNextPageBtn(bool isActive)
        {
            _obj_toNextPageBtn.SetActive(isActive);
        }

        public void SetNextPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            var collider = _obj_toNextPageBtn;
            UIEventListener.Get(collider).onPress = onPress;
        }

        // カテゴリ名表示テキストセット関数
        public void SetCategoryLabel(string text)
        {
            // The category label is optional; the page label is not null-checked.
            if (_label_category != null) _label_category.text = text;
        }

        // ページ名表示テキストセット関数
        public void SetPageLabel(string text)
        {
            _label_page.text = text;
        }
    }
}
