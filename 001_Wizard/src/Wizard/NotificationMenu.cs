/*
 * Button handlers for a notification menu: each plays the decide sound effect, then opens a web
 * view or a nested dialog. Awake shows the rating button only when the text language matches the
 * Korean language type's name. The rating handler hides the parent dialog, opens a close-only
 * dialog holding a new instance of the rating prefab, and shows the parent again when that dialog
 * closes.
 */
using Wizard;
using UnityEngine;

using Cute;

namespace Wizard
{
    public class NotificationMenu : UIBase
    {
        [SerializeField] private GameObject _ratingPrefab;
        [SerializeField] private GameObject _ratingButton;

        void Awake()
        {
            //言語が韓国語以外だったら韓国語対応の為のボタンを非表示にする
            if(CustomPreference.GetTextLanguage() == Wizard.Global.LANG_TYPE.Kor.ToString())
            {
               _ratingButton.SetActive(true);
            }else{
               _ratingButton.SetActive(false);
            }
        }

        // 各ボタンのコールバック

        //利用規約
        public void OnBtnTOS()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.TOS, null, null);
        }

        //著作権
        public void OnBtnCopyright()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.COPYRIGHT, null, null);
        }

        //プライバシー・ポリシー
        public void OnBtnPrivacyPolicy()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            UIManager.GetInstance().OpenWebView(UIManager.WebViewType.PRIVACY_POLICY, null, null);
        }

        //Rating
        public void OnBtnRating()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Requires the direct parent to carry a DialogBase, since it is hidden and later
            // restored.
            var parentDialog = transform.parent.GetComponent<DialogBase>();
            parentDialog.SetDisp(false);
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetTitleLabel(Data.SystemText.Get("System_0049"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            dialog.ResetBackViewAlpha();
            // Restores the parent dialog hidden above once this dialog is closed.
            dialog.OnClose = () => { parentDialog.SetDisp(true); };
            GameObject contentDialogContent = GameObject.Instantiate<GameObject>(_ratingPrefab);

            dialog.SetObj(contentDialogContent);

            return;
        }
    }
}
