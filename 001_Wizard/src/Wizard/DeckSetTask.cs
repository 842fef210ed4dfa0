/**
 *  @file DeckSetTask.cs
 *  @brief デッキ選択タスク
 */

using UnityEngine;
using Wizard;

namespace Wizard
{
	/// デッキ選択Taskクラス
	public class DeckSetTask : BaseTask
	{
		/// <summary>
		/// Selects a deck by its number together with a class id; both are sent as given, with no
		/// checks here.
		/// </summary>
		public class DeckSetTaskParam : BaseParam
		{
			public int deck_no;
			public int class_id;
		};

		/// コンストラクタ
		public DeckSetTask()
		{
			// タスクの種類を記載
			type = ApiType.Type.DeckSet;
		}

		/// パラメータ設定
		public void SetParameter(int deck_no, int class_id)
		{
			// リクエストパラメータ情報を保持しておく
			DeckSetTaskParam param1 = new DeckSetTaskParam();
			param1.deck_no = deck_no;
			param1.class_id = class_id;

			Params = param1;
		}

		/// <summary>
		/// Passes the base result code through on every path; nothing from the response is stored
		/// by this task.
		/// </summary>
		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}

			return ret;
		}
	};
}
