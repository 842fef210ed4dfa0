/*
 * Shows a small dialog with a text input for a viewer ID and passes the parsed number to the
 * caller's callback. Create instantiates the prefab from Resources, and Init hosts it inside a
 * standard close dialog.
 */
using UnityEngine;
using System;

namespace Wizard {
    public class DialogInputViewerId : UIBase {
        const int VIEWER_ID_LENGTH = 9;

        [SerializeField] private UIInputWizard _uiInputViewerId;

        public static void Create(string title, string rightBtnText, Action<int> onPushRightBtn) {
            GameObject createObj = UnityEngine.Object.Instantiate(Resources.Load("UI/layoutParts/DialogInputViewerId")) as GameObject;
            createObj.GetComponent<DialogInputViewerId>().Init(title, rightBtnText, onPushRightBtn);
        }

        public void Init(string title, string rightBtnText, Action<int> onPushRightBtn) {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(title);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetObj(gameObject);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(rightBtnText);
            dialog.onPushButton1 = () => {
                // Non-numeric input or values outside the int range are ignored.
                int viewerId;
                if (Int32.TryParse(_uiInputViewerId.value, out viewerId)) {
                    onPushRightBtn(viewerId);
                }
            };
            // The confirm button starts disabled and is enabled only once the input reaches nine
            // characters; for example, 8 characters keep it off and 9 turn it on.
            dialog.SetButtonDisable(true);

            // The input is emptied and old change handlers removed before the length check is
            // attached.
            _uiInputViewerId.value = ""; 
            _uiInputViewerId.onChange.Clear();
            _uiInputViewerId.onChange.Add(new EventDelegate(() => {
                dialog.SetButtonDisable(_uiInputViewerId.value.Length < VIEWER_ID_LENGTH); 
            }));
        }
    }
}
