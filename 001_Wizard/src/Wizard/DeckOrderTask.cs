/**
 *  @file DeckOrderTask.cs
 *  @brief デッキオーダータスク
 */

using UnityEngine;
using Wizard;

namespace Wizard
{
	/// デッキオーダーTaskクラス
	public class DeckOrderTask : BaseTask
	{
		public class DeckOrderTaskParam : BaseParam
		{
			/// <summary>
			/// New order of deck numbers for one format; the array reference is stored as given,
			/// not copied.
			/// </summary>
			public int[] deck_order;
			public int deck_format;
		};

		/// コンストラクタ
		public DeckOrderTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.DeckOrder;
		}

		/// パラメータ設定
		public void SetParameter(int[] deck_order, Format format)
		{
			DeckOrderTaskParam param1 = new DeckOrderTaskParam();
			param1.deck_order = deck_order;
			// The format is sent as its API integer from FormatConvertApi.
			param1.deck_format = Data.FormatConvertApi(format);
			Params = param1;
		}
	};
}
