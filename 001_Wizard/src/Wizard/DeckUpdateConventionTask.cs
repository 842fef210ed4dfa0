/**
 *  @file	DeckUpdateConventionTask.cs
 *  @brief	オフライン公認対戦デッキ編成
 */

namespace Wizard
{
	/// 大会に登録したデッキの更新。大会のIDと、DeckUpdateTaskと同じデッキの中身を送る
	public class DeckUpdateConventionTask : BaseTask
	{
		public class DeckUpdateConventionTaskParam : BaseParam
		{
			public string tournament_id;
			public int deck_no;
			public int class_id;
			public int leader_skin_id;
			public long sleeve_id;
			public string deck_name;
			public int[] card_id_array;
			/// <summary>
			/// Holds the server's format code, not the Format enum; SetParameter converts it.
			/// </summary>
			public int deck_format;
		};

		/// コンストラクタ
		public DeckUpdateConventionTask()
		{
			// Sets the API type that marks which request this task sends.
			type = global::ApiType.Type.DeckUpdateConvention;
		}

		/// Taskのパラメータを設定する関数
		public void SetParameter(string tournament_id, int deck_no, int class_id, int leader_skin_id, long sleeve_id, string deck_name, int[] card_id_array, Format format)
		{
			DeckUpdateConventionTaskParam param = new DeckUpdateConventionTaskParam();
			param.tournament_id = tournament_id;
			param.deck_no = deck_no;
			param.class_id = class_id;
			param.leader_skin_id = leader_skin_id;
			param.sleeve_id = sleeve_id;
			param.deck_name = deck_name;
			param.card_id_array = card_id_array;
			// The Format value is converted with Data.FormatConvertApi before it is stored.
			param.deck_format = Data.FormatConvertApi(format);
			// A new parameter object replaces Params, so each call fully replaces the values from
			// any earlier call.
			Params = param;
		}
	};
}
