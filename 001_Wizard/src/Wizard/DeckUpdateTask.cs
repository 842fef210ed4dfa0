/**
 *  @file	DeckUpdateTask.cs
 *  @brief	デッキ更新
 */

using UnityEngine;
using Wizard;

namespace Wizard
{
	/// デッキ更新クラス
	public class DeckUpdateTask : BaseTask
	{
		/// 非表示フラグ
		private const int IS_DECK_DELETE_OFF = 0;
		/// <summary>
		/// is_delete is sent as one of these integers, 1 for true and 0 for false, rather than as a
		/// bool.
		/// </summary>
		private const int IS_DECK_DELETE_ON = 1;

		public class DeckUpdateTaskParam : BaseParam
		{
			public int deck_no;
			public int class_id;
			public int leader_skin_id;
			/// <summary>
			/// sleeve_id is a long while the other ids are int.
			/// </summary>
			public long sleeve_id;
			public string deck_name;
			public int is_delete;
			public int[] card_id_array;
			public int deck_format;
		};

		/// <summary>
		/// Kept from SetParameter so Parse stores the returned user_deck under the same format the
		/// request used.
		/// </summary>
		private Format _format;

		/// コンストラクタ
		public DeckUpdateTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.DeckUpdate;
		}

		/// <summary>
		/// Null until a successful Parse builds it from achieved_info.
		/// </summary>
		public AchievedInfo AchievedInfo { get; private set; }

		/// Taskのパラメータを設定する関数
		public void SetParameter(int deck_no, int class_id, int leader_skin_id, long sleeve_id, string deck_name, bool is_delete, int[] card_id_array, Format format)
		{
			// リクエストパラメータ情報を保持しておく
			DeckUpdateTaskParam param1 = new DeckUpdateTaskParam();
			param1.deck_no = deck_no;
			param1.class_id = class_id;
			param1.leader_skin_id = leader_skin_id;
			param1.sleeve_id = sleeve_id;
			param1.deck_name = deck_name;
			param1.is_delete = is_delete ? IS_DECK_DELETE_ON : IS_DECK_DELETE_OFF;
			param1.card_id_array = card_id_array;
			param1.deck_format = Wizard.Data.FormatConvertApi(format);
			Params = param1;

			_format = format;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}

			// On success the saved deck is stored first, then achievements are read, then held
			// goods counts are updated from reward_list; all three keys are read with no presence
			// check.
			GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck"], true, _format);

			this.AchievedInfo = new AchievedInfo(ResponseData["data"]["achieved_info"]);

			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

			return ret;
		}
	};
}
