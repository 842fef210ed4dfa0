/*
 * Opens the spot card exchange screen as an extra-large dialog, showing the first-time tips first
 * when they are due. In that case it waits until the tips are active, then another half second,
 * before creating the dialog. Each dialog gets a fresh copy of the SpotCardExchange template,
 * initialized only after it is attached to the dialog.
 */
using UnityEngine;

namespace Wizard
{
    public class SpotCardExchangeDialog : MonoBehaviour
    {
        private const int EXCHANGE_DIALOG_DEPTH = 900; // スポットカード交換画面のデプス

        [SerializeField]
        private SpotCardExchange _spotCardExchangeOriginal;

        public void CreateSpotCardExchangeDialog()
        {
            if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.SpotCardExchange))
            {
                CreateDialogWithFirstTips();
            }
            else
            {
                CreateDialog();
            }
        }

        // ダイアログ表示
        private void CreateDialog()
        {
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(Data.SystemText.Get("Shop_0149"));
            dialog.SetLayer("MyPage");
            dialog.SetPanelDepth(EXCHANGE_DIALOG_DEPTH);
            // A new copy of the template is made on every open, so each dialog has its own screen
            // state.
            var spotCardExchange = Instantiate(_spotCardExchangeOriginal);
            dialog.SetObj(spotCardExchange.gameObject);
            spotCardExchange.Init();
        }

        // FirstTipsダイアログのあとに開く
        private void CreateDialogWithFirstTips()
        {
            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.SpotCardExchange, null);
            StartCoroutine(CreateDialogAfterOpenFirstTips());
        }

        // FirstTipsダイアログが表示されたあとダイアログを開く
        private System.Collections.IEnumerator CreateDialogAfterOpenFirstTips()
        {
            var uiMgr = UIManager.GetInstance();
            // Polls once per frame until the tips report active.
            while (!uiMgr.IsActiveFirstTips())
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            CreateDialog();
        }
    }
}
