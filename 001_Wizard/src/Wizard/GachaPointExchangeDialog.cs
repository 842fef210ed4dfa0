/*
 * Opens the gacha-point exchange dialog for one card pack. It creates an XL dialog titled with the
 * pack's long name and places a fresh copy of the GachaPointExchange prefab inside it. The copy is
 * wired so that a finished exchange closes this dialog, and only then does it start building its
 * card list.
 */
using UnityEngine;

namespace Wizard
{
    public class GachaPointExchangeDialog : MonoBehaviour
    {
        const int EXCHANGE_DIALOG_DEPTH = 900;
        const int EXCHANGE_DIALOG_SORTING_ORDER = 37;

        [SerializeField]
        GachaPointExchange _gachaPointExchangeOriginal;
        DialogBase _dialog;

        /// <summary>
        /// ガチャポイント交換ダイアログの生成
        /// </summary>
        public void CreateGachaPointExchangeDialog(int cardPackId, int exchangeableGachaPoint, bool isExchangeable, System.Action packInfoCallBack)
        {
            _dialog = UIManager.GetInstance().CreateDialogClose(false);
            _dialog.SetSize(DialogBase.Size.XL);
            // Shop_0160 is filled with the long name that CardSetNameMgr looks up by the pack ID's
            // string form.
            _dialog.SetTitleLabel(Data.SystemText.Get("Shop_0160", Data.Master.CardSetNameMgr.Get(cardPackId.ToString()).LongName));
            _dialog.SetLayer("MyPage");
            _dialog.SetPanelSortingOrder(EXCHANGE_DIALOG_SORTING_ORDER);
            _dialog.SetPanelDepth(EXCHANGE_DIALOG_DEPTH);

            // ダイアログの中身を作る
            GachaPointExchange exchange = Instantiate(_gachaPointExchangeOriginal);
            _dialog.SetObj(exchange.gameObject);
            // Callbacks are set before CreateCardList, so they are already in place by the time
            // any exchange response arrives.
            exchange.SetCallBack(CloseExchangeDialog, packInfoCallBack);
            exchange.CreateCardList(cardPackId, exchangeableGachaPoint, isExchangeable);
        }

        public void CloseExchangeDialog()
        {
            // Requires CreateGachaPointExchangeDialog to have run first, since that is what sets
            // _dialog.
            _dialog.CloseWithoutSelect();
        }
    }
}
