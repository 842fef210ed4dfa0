/**
 *  @file DeckDeleteTask.cs
 *  @brief デッキ削除Tasｋ
 */

using UnityEngine;

/// デッキ削除Taskクラス
public class DeckDeleteTask : Wizard.BaseTask
{
	/// <summary>
	/// Request body for deleting decks: deck_no_list names every deck number to remove in one call,
	/// and deck_format holds the API integer from FormatConvertApi, not the Format enum value.
	/// </summary>
	public class DeckDeleteTaskParam : Wizard.BaseParam
	{
		public int[]	deck_no_list;
		public int		deck_format;
	};

	/// コンストラクタ
	public DeckDeleteTask()
	{
		// タスクの種類を記載
		type = global::ApiType.Type.DeckDelete;
	}

	/// パラメータ設定
	public void SetParameter(int[] deck_no, Wizard.Format format)
	{
		// リクエストパラメータ情報を保持しておく
		DeckDeleteTaskParam param1 = new DeckDeleteTaskParam();
		param1.deck_no_list = deck_no;
		param1.deck_format = Wizard.Data.FormatConvertApi(format);

		Params = param1;
	}
};
