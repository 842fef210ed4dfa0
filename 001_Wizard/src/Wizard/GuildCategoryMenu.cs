/*
 * Drives the guild page's side menu of five fixed buttons. Init binds the given categories to the
 * buttons in order, hides unused buttons and moves the underline below the last used one; a click
 * plays a sound, moves the cursor and brightens that button's labels before handing the category
 * to the caller. SetMenuCursorPosition applies the same highlight without a click. The
 * notification badge works in two steps: SetNotificationPosition attaches it to a button and
 * enables it, and only then does SetNotificationNum show or hide a count. Each Init resets the
 * badge to hidden and disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ギルドページカテゴリーメニュー
	/// </summary>
	public class GuildCategoryMenu : MonoBehaviour
	{
		/// <summary>
		/// カテゴリーメニューの数
		/// </summary>
		private const int CATEGORY_MENU_NUM = 5;

		/// <summary>
		/// メニューボタン1つの高さ
		/// </summary>
		private const float MENU_BUTTON_HEIGHT = 89.0f;

		/// <summary>
		/// Undreバーの基準位置のY座標
		/// </summary>
		private const float UNDER_FRAME_REFERENCE_POS_Y = 449.7f;

		/// <summary>
		/// 通知表示：最大表示件数
		/// </summary>
		private const int NOTIFICATION_MAX_COUNT = 99;

		/// <summary>
		/// 通知表示位置のオフセット
		/// </summary>
		private readonly Vector3 LABEL_NOTIFICATION_POSITION = new Vector3(69.7f, 30.2f, 0.0f);

		/// <summary>
		/// メニューボタン
		/// </summary>
		[SerializeField] private UIButton[] _buttonArray = new UIButton[CATEGORY_MENU_NUM];

		/// <summary>
		/// カーソル
		/// </summary>
		[SerializeField] private GameObject _menuCursor;

		/// <summary>
		/// メニューボタンのラベル
		/// </summary>
		[SerializeField] private UILabel[] _labelArray = new UILabel[CATEGORY_MENU_NUM];

		/// <summary>
		/// 下線
		/// </summary>
		[SerializeField] private UISprite _spriteUnderFrame;

		/// <summary>
		/// 通知表示用ラベル(件数)
		/// </summary>
		[SerializeField] private UILabel _labelNotification;

		/// <summary>
		/// 通知表示の状態(有効:true/非有効:false)
		/// </summary>
		private bool _isValidNotification;

		/// <summary>
		/// 表示すべきカテゴリメニューリスト
		/// </summary>
		private List<GuildManager.eCATEGORY> _categoryList;

		/// <summary>
		/// カテゴリメニューのテキストID対応表
		/// </summary>
		private readonly Dictionary<GuildManager.eCATEGORY, string> CategoryMenuTextId =
			new Dictionary<GuildManager.eCATEGORY, string>()
			{
				{ GuildManager.eCATEGORY.CHAT,          "Guild_Menu_0005" }, // 「ギルドチャット」
				{ GuildManager.eCATEGORY.GUILD_INFO,    "Guild_Menu_0006" }, // 「ギルド情報」
				{ GuildManager.eCATEGORY.GUILD_MEMBER,  "Guild_Menu_0007" }, // 「ギルドメンバー」
				{ GuildManager.eCATEGORY.GUILD_SEARCH,  "Guild_Menu_0001" }, // 「ギルド検索」
				{ GuildManager.eCATEGORY.GUILD_ID_SEARCH, "Guild_Menu_0004" }, // 「ギルドID検索」
				{ GuildManager.eCATEGORY.APPLY_RECEIVED,"Guild_Menu_0008" }, // 「受信した参加申請」
				{ GuildManager.eCATEGORY.APPLY_OUT,     "Guild_Menu_0003" }, // 「申請状況」
				{ GuildManager.eCATEGORY.INVITE,        "Guild_Menu_0009" }, // 「招待する」
				{ GuildManager.eCATEGORY.INVITE_RECEIVED,"Guild_Menu_0002" }, // 「加入招待」
			};

		/// <summary>
		/// カテゴリーメニューのセット
		/// </summary>
		/// <param name="categoryList">表示対象リスト</param>
		/// <param name="onSelectedCallBack">選択時に呼ばれるコールバック</param>
		public void Init(List<GuildManager.eCATEGORY> categoryList, System.Action<GuildManager.eCATEGORY> onSelectedCallBack)
		{
			_categoryList = categoryList;

			// Because Init clears the badge, callers must call SetNotificationPosition and
			// SetNotificationNum again after every Init.
			InitNotification();

			// All five buttons are reset on every call. The underline set after this loop sits at
			// 449.7 - count * 89, e.g. three categories give 449.7 - 267 = 182.7.
			for (int i = 0; i < CATEGORY_MENU_NUM; i++) {
				// Clearing first keeps repeated Init calls from stacking click handlers on the
				// same button.
				_buttonArray[i].onClick.Clear ();
				_labelArray[i].text = string.Empty;

				// Buttons past the end of the list are hidden; a list longer than five only gets
				// its first five shown.
				if (i >= categoryList.Count)
				{
					_buttonArray [i].gameObject.SetActive (false);
				}
				else
				{
					// The copy is needed because the lambda would otherwise capture the single
					// loop variable i, and every click would see its final value 5.
					int index = i;
					_buttonArray [i].gameObject.SetActive (true);
					_buttonArray [i].onClick.Add (new EventDelegate (() => {
						OnClickCommon (index);
						// The category comes from the list captured at Init time.
						onSelectedCallBack (categoryList[index]);
					}));
					_labelArray [i].text = GetCategoryMenuText (categoryList[i]);
				}
			}

			// アンダーフレームの位置を調整
			_spriteUnderFrame.transform.localPosition = new Vector3 (0.0f, UNDER_FRAME_REFERENCE_POS_Y - categoryList.Count * MENU_BUTTON_HEIGHT, 0.0f);
		}

		/// <summary>
		/// カーソルの位置をセットする
		/// </summary>
		public void SetMenuCursorPosition(GuildManager.eCATEGORY category)
		{
			// 指定カテゴリメニュー位置を確定(見つからない場合は何もしない)
			int selectIndex = _categoryList.IndexOf(category);
			// IndexOf gives -1 for a category not in the list; the cursor and colours are then
			// left as they were.
			if (  selectIndex < 0
			   || selectIndex >= _categoryList.Count)
			{
				return;
			}

			// カーソルのセット
			SetButtonCursor(selectIndex);

			// テキストカラーのセット
			SetButtonColor (selectIndex);
		}

		/// <summary>
		/// ボタン選択時の共通処理
		/// </summary>
		private void OnClickCommon(int selectIndex)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// カーソルをボタンと連動させる
			SetButtonCursor (selectIndex);

			// テキストのカラーを変更する
			SetButtonColor (selectIndex);
		}

		/// <summary>
		/// ボタンとカーソルを連動させる
		/// </summary>
		private void SetButtonCursor(int selectIndex)
		{
			// Reparenting the cursor to the button and zeroing its local position places it on
			// that button.
			_menuCursor.transform.parent = _buttonArray [selectIndex].transform;
			_menuCursor.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// ボタンとテキストカラー色を連動させる
		/// </summary>
		private void SetButtonColor(int selectIndex)
		{
			// Runs over all five buttons, hidden ones included; every label under the selected
			// button, including the badge if parented there, turns bright, then the badge is set
			// back to normal colour below.
			for (int i = 0; i < _buttonArray.Length; i++) {
				UILabel[] labelArr = _buttonArray [i].gameObject.GetComponentsInChildren<UILabel> ();
				if (i == selectIndex)
				{
					// 選択中のメニューカラーを明
					foreach (var label in labelArr) {
						label.color = LabelDefine.TEXT_COLOR_NORMAL;
					}
				}
				else
				{
					// それ以外のメニューカラーは暗
					foreach (var label in labelArr) {
						label.color = LabelDefine.TEXT_COLOR_B0B0B0;
					}
				}
			}
			// 通知ラベルは通常カラー固定
			_labelNotification.color = LabelDefine.TEXT_COLOR_NORMAL;
		}

		/// <summary>
		/// 通知表示の初期化
		/// </summary>
		private void InitNotification()
		{
			_labelNotification.gameObject.SetActive(false);	// 非表示
			_isValidNotification = false;					// 非有効
		}

		/// <summary>
		/// 通知表示位置のセット
		/// </summary>
		/// <param name="index">メニューボタン番号</param>
		public void SetNotificationPosition(int index)
		{
			// index is a button slot from 0 to 4, not a category value.
			if (  index < 0
			   || index >= CATEGORY_MENU_NUM)
			{
				InitNotification();		// 引数の指定が範囲外の場合は初期化して処理を抜ける
				return;
			}

			// 親を指定したメニューボタンに一致させる
			_labelNotification.transform.parent = _buttonArray[index].transform;

			// 指定した位置にセットする
			_labelNotification.transform.localPosition = LABEL_NOTIFICATION_POSITION;

			// 有効状態を設定
			_isValidNotification = true;	// 有効(Setした際の表示はNumに任せる為ここでは非表示)
		}

		/// <summary>
		/// 通知表示件数のセット
		/// </summary>
		/// <param name="num">件数</param>
		public void SetNotificationNum(int num)
		{
			// 有効状態で無い場合はここで抜ける
			if (!_isValidNotification)
			{
				// Without a prior SetNotificationPosition, counts are ignored and the badge stays
				// hidden.
				return;
			}

			// 件数のセット(範囲判定)
			if (num <= 0)
			{
				// 件数がゼロの場合は非表示にする
				_labelNotification.gameObject.SetActive(false);
				// Zero or negative hides the badge but leaves it enabled, so a later positive
				// count shows it again.
				return;
			}
			else
			{
				// 有効な値、指定件数より多い場合(3桁以上対応)
				_labelNotification.gameObject.SetActive(true);
				if (num > NOTIFICATION_MAX_COUNT)
				{
					// Display is capped: a count of 150 shows "99+", while 99 shows "99".
					_labelNotification.text = NOTIFICATION_MAX_COUNT.ToString() + "+";
				}
				else
				{
					_labelNotification.text = num.ToString();
				}
			}
		}

		/// <summary>
		/// メニューテキストの取得
		/// </summary>
		private string GetCategoryMenuText(GuildManager.eCATEGORY type)
		{
			// A category missing from CategoryMenuTextId throws KeyNotFoundException from the
			// dictionary indexer.
			return Data.SystemText.Get(CategoryMenuTextId[type]);
		}

	}
}
