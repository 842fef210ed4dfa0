/*
 * Holds one error dialog definition built from string fields: the system text keys for the title
 * and body, whether the contact button appears, which button types fill the main and sub buttons,
 * and the panel depth. The constructor parses every field at once and the properties have private
 * setters, so a definition cannot change after it is made. The string constants name reserved
 * error IDs and the placeholder used for empty columns.
 */
namespace Wizard
{
  namespace ErrorDialog
  {
    public class Data
    {
      #region define
      /// <summary>
      /// ダイアログボタン種別
      /// </summary>
      public enum ButtonType
      {
        /// <summary>
        /// Values are cast from parsed integers in the constructor, so this order defines the
        /// mapping, with 0 as none and 1 as OK.
        /// </summary>
        _NONE_ = 0,
        OK,
        リトライ,
        タイトルへ戻る,
        ホームへ戻る,
        アプリ終了,
        バージョンアップ,
        推奨端末一覧,
        MAX,
      };

      /// <summary>
      /// 管理局への連絡ボタン表示判定
      /// </summary>
      public enum ContactDisplayType
      {
        _NONE_ = 0,
        表示,

        MAX,
      };

      // ヘッダーID置き換え
      public const string MAGIC_NUMBER = "ERROR_DIALOG_DATA";
      public const string VERSION = "01_02";

      /// <summary>リストにデータがない場合の番号（IDとして使われる前提）</summary>
      public const string NONE = "-";
      /// <summary> まだリストにデータしかないため定数化</summary>
      public const string DEFAULT_ID = "DEFAULT";
      /// <summary>NW切断判定のエラー</summary>
      public const string _TIMEOUT = "TIMEOUT";
      /// <summary>サーバー通信関連エラー</summary>
      public const string _COMMUNICATION = "COMMUNICATION";
      /// <summary>WEBビュー起動失敗</summary>
      public const string _WEBVIEW_OPEN_FAIL = "WEBVIEW_OPEN_FAIL";
      /// <summary>リソース更新によるアプリバージョンアップ</summary>
      public const string _RES_VERSION_UP = "RES_VERSION_UP";
      /// <summary>緊急メンテ</summary>
      public const string _URGENCY_MAINTENANCE = "URGENCY_MAINTENANCE";
      /// <summary>ソーシャルサーバー通信エラー</summary>
      public const string _SOCIAL_SERVICE_NO_RESPONSE = "SOCIAL_SERVICE_NO_RESPONSE";
      /// <summary>リトライ無しタイムアウト</summary>
      public const string _TIMEOUT_NORETRY = "TIMEOUT_NORETRY";
      #endregion

      public string TitleId { get; private set; }       // タイトルのシステムテキストID
      public string BodyId { get; private set; }        // 本文のシステムテキストID
      public bool IsDisplayContact { get; private set; }// 管理へ連絡ボタンの表示判定
      public ButtonType MainButton { get; private set; }     // メインボタンに表示するボタンの種別
      public ButtonType SubButton { get; private set; }      // サブボタンに表示するボタンの種別
      public int PanelDepth { get; private set; }       // ダイアログのDepth

      /// <summary>
      /// コンストラクタ
      /// </summary>
      /// <param name="id"></param>
      /// <param name="titleId"></param>
      /// <param name="bodyId"></param>
      /// <param name="contactDisplay"></param>
      /// <param name="mainButton"></param>
      /// <param name="subButton"></param>
      public Data(string id, string titleId, string bodyId, string contactDisplay, string mainButton, string subButton, string panelDepth)
      {
        // A numeric ID is zero-padded to four digits, so "12" becomes "0012", while a non-numeric
        // ID such as "TIMEOUT" is kept as given.
        int value;
        // 数値化
        if (int.TryParse(id, out value))
        {
          // 0パディング
          id = value.ToString("0000");
        }

        // Idとテキストを紐付ける
        TitleId = titleId != NONE ? titleId : "ErrorHeader_" + id;
        // When a column holds NONE, the key is built from the ID, so ID "12" yields "Error_0012"
        // here and "ErrorHeader_0012" for the title.
        BodyId = bodyId != NONE ? bodyId : "Error_" + id;
        // Only the value 1 enables the contact button, and int.Parse throws on non-numeric text
        // here and in the lines below.
        IsDisplayContact = int.Parse(contactDisplay) == 1 ? true : false;
        MainButton = (ButtonType)(int.Parse(mainButton));
        SubButton = (ButtonType)(int.Parse(subButton));
        PanelDepth = int.Parse(panelDepth);
      }
    }
  }
}
