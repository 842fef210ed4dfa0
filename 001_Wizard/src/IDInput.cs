/*
 * Lets the user type a fixed-length numeric id with number buttons inside a dialog.
 * StartInputDialog builds the dialog and calls InitInputID, which shows the layout whose label
 * count matches the digit count and subscribes the buttons. InputNum fills the labels left to
 * right and rebuilds InputID, while ClearNum removes the last digit. The dialog's first button
 * stays disabled until every slot is filled.
 */
using UnityEngine;
using System;

public class IDInput : MonoBehaviour
{
	[Serializable]
	public class LayoutSet
    {
		public GameObject _root;
		public UILabel[] _label;
    }

	[SerializeField] UIButton[] m_InputBtns; // ナンバーボタン
	[SerializeField] UIButton m_InputClearBtn; // 入力クリアボタン
	[SerializeField] LayoutSet[] _layoutSet; // レイアウト
	LayoutSet _currentLayout; // 現在のレイアウト(計算)

	UIButton m_InputOKBtn;

	public DialogBase CurrentDialogBase;

	[HideInInspector]
	public string InputID { get; set; } //入力値

	int InputIndex; // 入力済み数
	int _maxIndex;

	private const string BrankText = "_";

	/// <summary>
	/// 入力ダイアログを開く
	/// </summary>
	public static void StartInputDialog(string dialogTitle, int number, Action<string> onDecide) {
		// ダイアログの設定
		var dlg = UIManager.GetInstance().CreateDialogClose(false);
		dlg.SetSize(DialogBase.Size.XL);
		dlg.SetTitleLabel(dialogTitle);
		dlg.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
		// 入力UI表示
		var input = UIManager.GetInstance().CreateRoomIDInput(dlg.gameObject);
		input.CurrentDialogBase = dlg;
		input.InitInputID(number);
		dlg.onPushButton1 = () => {
			onDecide(input.InputID);
		};
    }

	/// <summary>
	/// IDの入力を初期化する
	/// </summary>
	public void InitInputID(int maxCount) {
		InputIndex = 0;
		InputID = string.Empty;
		// For example, maxCount 6 gives _maxIndex 5, so the six digits occupy indexes 0 to 5.
		_maxIndex = maxCount - 1; // Indexなので-1 する
											   
		// 数字ボタン 
		for (int i = 0; i < m_InputBtns.Length; i++) {
			UIEventListener.Get(m_InputBtns[i].gameObject).onClick += InputNum;
		}

		// 桁数に合わせたラベルを取得する
		foreach (var lb in _layoutSet) {
			// Only a layout with exactly maxCount labels is shown, and if several layouts match,
			// the last one becomes current.
			if (lb._label.Length == maxCount) {
				lb._root.SetActive(true);
				_currentLayout = lb;
			} else {
				lb._root.SetActive(false);
			}
		}

		if (_currentLayout == null) {
			Debug.LogError("未知の桁数です");
		}

		// ラベルの数を正しく取得で来たら
		for (int i = 0; i < _currentLayout._label.Length; i++) {
			_currentLayout._label[i].text = BrankText;
		}

		//入力クリアボタン
		UIEventListener.Get(m_InputClearBtn.gameObject).onClick += ClearNum;

		// After 0.01 s, SetButtonEnabled disables the dialog's first button until all digits are
		// entered.
		Invoke("SetButtonEnabled", 0.01f);
	}

	void SetButtonEnabled() {
		CurrentDialogBase.SetButtonDisable(true, false, false, false);
	}

	/// <summary>
	/// 数字を入力する
	/// </summary>
	public void InputNum(GameObject g) {
		if (InputIndex <= _maxIndex) {
			string num = g.name; // ボタンの番号取得

			_currentLayout._label[InputIndex].text = num; // ラベルに番号を書く

			JoinNums(); // InputIDを設定する

			InputIndex++; // 入力済み数をUpさせる

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

			// When the last slot has been written, InputIndex passes _maxIndex and every button is
			// enabled so the id can be confirmed.
			if(InputIndex > _maxIndex)
            {
				CurrentDialogBase.SetButtonDisable(false,false,false,false);
            }
		}
	}

	/// <summary>
	/// クリアボタンによる入力済み値を削除する
	/// </summary>
	public void ClearNum(GameObject g) {
		if (InputIndex > 0) {
			InputIndex--; // 入力済み数を1減らす

			_currentLayout._label[InputIndex].text = "_"; // 該当箇所を"_"に戻す

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF);

			// Removing any digit disables the first button again.
			CurrentDialogBase.SetButtonDisable(true, false, false, false);
		}
	}

	/// <summary>
	/// 入力した数字を合成した文字列をIDとして保存する。
	/// </summary>
	void JoinNums()
	{
		string joined = string.Empty;
		for(int i=0; i < _currentLayout._label.Length; i++) {
			// Joining stops at the first blank label, so InputID holds only the filled leading
			// digits.
			if (_currentLayout._label[i].text == "_") { break; }
			joined += _currentLayout._label[i].text;
		}
		InputID = joined;
	}
}
