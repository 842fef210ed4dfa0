/*
 * Builds a closable, medium-sized dialog that lists card tribe types as toggles and reports
 * selection changes. Create wraps a new prefab instance in the dialog and hands it the initially
 * selected types and the types to show. Start runs after that and clones the hidden template
 * toggle once per shown tribe, pre-selecting the ones in the initial list. Each toggle's change is
 * forwarded to OnChange, and GetAllSelectType reads the current selection back. The reset button
 * clears every toggle, then fires OnChange once.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class TypeFilterDialog : MonoBehaviour
    {
        private const int DIALOG_PANEL_DEPTH = 15;

        [SerializeField]
        private TypeFilterSingle _singleOriginal;
        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private UIButton _resetButton;

        public DialogBase Dialog { get; private set; }
        public Action OnChange { get; set; }

        /// <summary>
        /// currentSelectType must not be null, because AddType calls Contains on it. A null
        /// displayTypeList means every tribe is shown.
        /// </summary>
        public static TypeFilterDialog Create(GameObject prefab, List<CardBasePrm.TribeType> currentSelectType, List<CardBasePrm.TribeType> displayTypeList)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetPanelDepth(DIALOG_PANEL_DEPTH);
            dialog.SetTitleLabel(Data.SystemText.Get("Card_0057"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            var go = Instantiate<GameObject>(prefab);
            dialog.SetObj(go);
            var dlg = go.GetComponent<TypeFilterDialog>();
            dlg.Dialog = dialog;
            dlg._firstSelectType = currentSelectType;
            dlg._displayTypeList = displayTypeList;

            return dlg;
        }

        void Start()
        {
            foreach (CardBasePrm.TribeType type in Enum.GetValues(typeof(CardBasePrm.TribeType)))
            {
                // NONE and MAX never get a toggle.
                if (type == CardBasePrm.TribeType.NONE || type == CardBasePrm.TribeType.MAX)
                    continue;

                if (_displayTypeList != null && !_displayTypeList.Contains(type))
                    continue;

                this.AddType(type);
            }

            // The template is hidden only after all clones exist, and each clone is activated on
            // its own in AddType.
            _singleOriginal.gameObject.SetActive(false);

            UIEventListener.Get(_resetButton.gameObject).onClick = g => {
                this.OnClickResetButton();
            };
        }

        private void AddType(CardBasePrm.TribeType tribe) {
            GameObject toButtonObj = NGUITools.AddChild(_grid.gameObject, _singleOriginal.gameObject);
            toButtonObj.SetActive( true );
            TypeFilterSingle single = toButtonObj.GetComponent<TypeFilterSingle>();
            single.Initialize(tribe);
            // Pre-selection happens before the clone's OnValueChange is assigned, so it cannot
            // reach OnChange.
            if (_firstSelectType.Contains(tribe))
                single.SetSelected();

            single.OnValueChange = () =>
            {
                this.OnChange?.Call();
            };

            _allTypeList.Add(single);
        }

        public List<CardBasePrm.TribeType> GetAllSelectType() {
            var selectTypeList = new List<CardBasePrm.TribeType>();
            foreach (var typeSingle in _allTypeList) {
                if (typeSingle.IsSelected) {
                    selectTypeList.Add(typeSingle.Type);
                }
            }
            return selectTypeList;
        }

        private void OnClickResetButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
            // OnChange is detached while the toggles are cleared, so clearing does not call it
            // once per toggle. It is restored afterwards and called a single time, even if nothing
            // was selected.
            var cacheOnChanged = this.OnChange;
            this.OnChange = null;
            foreach (var typeSingle in _allTypeList)
            {
                typeSingle.Reset();
            }

            this.OnChange = cacheOnChanged;
            this.OnChange?.Call();
        }

        List<TypeFilterSingle> _allTypeList = new List<TypeFilterSingle>();

        // 最初に選ばれていたタイプリスト
        List<CardBasePrm.TribeType> _firstSelectType;

        List<CardBasePrm.TribeType> _displayTypeList;
    }
}
