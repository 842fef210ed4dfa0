/*
 * Keeps the click callbacks for a two-button mode choice. Init greys out the auto-destruct button
 * when that mode is not offered, and the two click handlers run whichever callbacks Init stored.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{

    public class SelectDestructModeView : UIBase
    {
        [SerializeField]
        private UIButton _btnAutoDestructMode;
        private Action _onClickCardSelectModeBtn;
        private Action _onClickAutoDestructModeBtn;
        public void Init(bool isAutoDestructBtn, Action callbackOnBtnCardSelect, Action callbackOnBtnAutoDestruct)
        {
            UIManager.SetObjectToGrey(_btnAutoDestructMode.gameObject, !isAutoDestructBtn);
            _onClickCardSelectModeBtn = callbackOnBtnCardSelect;
            // When the mode is not offered, the callback is not stored. The auto-destruct click
            // then runs nothing, unless an earlier Init call stored one.
            if (isAutoDestructBtn)
                _onClickAutoDestructModeBtn = callbackOnBtnAutoDestruct;
        }

        public void OnBtnClickCardSelectMode()
        {
            _onClickCardSelectModeBtn?.Call();
        }

        public void OnBtnClickAutoDestructMode()
        {
            _onClickAutoDestructModeBtn?.Call();
        }
    }
}
