/*
 * Builds the request for deleting convention decks. The constructor fixes the API type, and
 * SetParameter packs the tournament ID, the deck numbers and the deck format into Params, so it
 * must run before the task is sent.
 */
using Wizard;

public class ConventionDeckDeleteTask : Wizard.BaseTask
{
	public class ConventionDeckDeleteTaskParam : Wizard.BaseParam
	{
        /// <summary>
        /// 削除するデッキ
        /// </summary>
        public int[] deck_no_list;

        /// <summary>
        /// 削除するデッキフォーマット
        /// </summary>
        public int deck_format;

        /// <summary>
        /// 対象のトーナメントID
        /// </summary>
        public string tournament_id;
	}

    public ConventionDeckDeleteTask()
    {
		this.type = ApiType.Type.ConventionDeckDelete;
	}

	public void SetParameter(string tournament_id, int[] deck_no, Wizard.Format format)
    {
		ConventionDeckDeleteTaskParam param = new ConventionDeckDeleteTaskParam();
		param.tournament_id = tournament_id;
        param.deck_no_list = deck_no;
		// The format enum goes out in its API integer form, converted by Data.FormatConvertApi.
		param.deck_format = Wizard.Data.FormatConvertApi(format);

		this.Params = param;
	}
}
