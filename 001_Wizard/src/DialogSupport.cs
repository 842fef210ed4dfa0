/*
 * Builds a support dialog whose table rows act as check toggles, then turns the checked rows into
 * query parameters on a support URL. Start caches each child row of _table in _items, labels it
 * from system text and wires its button to flip between the CHECK_ON and CHECK_OFF sprites. The
 * toggle state is kept only in each button's normalSprite, which IsChecked reads back by Info
 * index. GetUrl relies on Start having filled _items, and it appends ErrorCode when a caller has
 * set it.
 */
using UnityEngine;
using Wizard;
using static Wizard.Data;

/// <summary>
/// サポートダイアログ
/// </summary>
public class DialogSupport : MonoBehaviour
{
  #region Define
  /// <summary>
  /// Values index _items directly, so their order must match the order of the child rows under
  /// _table.
  /// </summary>
  private enum Info
  {
    UserId = 0,		// ユーザID
    AppVersion,		// アプリケーションバージョン
    OsVersion,		// OSバージョン
    Device,			// 端末モデル
  }
  #endregion

  #region 更新用チェックボタン用定数
  private const string CHECK_ON = "btn_check_on";
  private const string CHECK_OFF = "btn_check_off";
  #endregion

  #region WebURL用引数定数
  public string ErrorCode { get; set; }
  private const string USERID = "&userid=";
  private const string APPVERSION = "&appver=";
  private const string OSVERSION = "&osver=";
  private const string DEVICE = "&device=";
  private const string ERRORCODE = "&errorcode=";
  private const string COUNTRY = "&country=";
  private const string CITY = "&city=";
  #endregion

  #region SerializeFields
  [SerializeField]
  UITable _table;
  #endregion

  #region Fields
  private GameObject[] _items;
  #endregion



  #region MonoBehavior functions
  // Use this for initialization
  public void Start()
  {
    // Label keys are matched to child rows by position, so row i gets texts[i].
    string[] texts = {
		  "Contact_Dialog_002",
		  "Contact_Dialog_003",
		  "Contact_Dialog_004",
			"Contact_Dialog_001_dmm"
	  };


    int childCount = _table.transform.childCount;
    _items = new GameObject[childCount];
    for (int i = 0; i < childCount; i++)
    {
      _items[i] = _table.transform.GetChild(i).gameObject;
      UIButton button = _items[i].GetComponentInChildren<UIButton>();
      UISprite sprite = _items[i].GetComponentInChildren<UISprite>();
      UILabel label = _items[i].GetComponentInChildren<UILabel>();
      label.text = Data.SystemText.Get(texts[i]);
      button.onClick.Add(new EventDelegate(() =>
      {
        // The sprite's current name decides the direction: a row showing CHECK_OFF becomes
        // checked, and any other sprite name unchecks it.
        if (sprite.spriteName == CHECK_OFF)
        {
          button.normalSprite = CHECK_ON;
          button.pressedSprite = CHECK_OFF;

          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
        }
        else
        {
          button.normalSprite = CHECK_OFF;
          button.pressedSprite = CHECK_ON;

          GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);
        }

      }));
    }

    return;
  }
  #endregion

  #region Private functions

  /// <summary>
  /// 対象要素のイネーブル取得
  /// </summary>
  /// <param name="info"></param>
  /// <returns></returns>
  private bool IsChecked(Info info)
  {
    // An Info value with no matching row counts as unchecked rather than throwing.
    if ((int)info >= _items.Length)
    {
      return false;
    }
    UIButton button = _items[(int)info].GetComponentInChildren<UIButton>();
    return button.normalSprite == CHECK_ON;
  }
  #endregion

  /// <summary>
  /// URL取得
  /// </summary>
  /// <returns></returns>
  public string GetUrl()
  {
    string urlName = "URL_0013_steam";
    string url = Data.SystemText.Get(urlName);

    // A viewer ID of 0 is left out even when the row is checked.
    if (IsChecked(Info.UserId) == true && PlayerStaticData.UserViewerID != 0)
    {
      url += USERID + PlayerStaticData.UserViewerID;
    }

    if (IsChecked(Info.AppVersion) == true)
    {
      url += APPVERSION + Cute.Toolbox.DeviceManager.GetAppVersionName();
    }
    if (IsChecked(Info.OsVersion) == true)
    {
      string osVersion = Cute.Toolbox.DeviceManager.GetOsVersion();
      url += OSVERSION + WWW.EscapeURL(osVersion);
    }
    if (IsChecked(Info.Device) == true)
    {
      // The device name and the graphics device name are escaped separately and joined by an
      // escaped slash, so both go into the one device parameter.
      url += DEVICE + WWW.EscapeURL(Cute.Toolbox.DeviceManager.GetDeviceName());
      url += WWW.EscapeURL("/" + Cute.Toolbox.DeviceManager.GetGraphicsDeviceName());
    }

    // This is appended last, after all checked fields, and a null ErrorCode leaves it out.
    if (ErrorCode != null)
    {
      url += ERRORCODE + ErrorCode;
    }

    return url;
  }
}
