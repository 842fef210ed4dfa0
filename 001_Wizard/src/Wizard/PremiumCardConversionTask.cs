/*
 * Converts normal cards into their premium or alternate-art version. SetParameter posts the source
 * card ID and count, and a successful Parse refreshes the player's held goods from reward_list.
 */
using Wizard;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// プレミアムカード，画像違い変換API
	/// </summary>
	public class PremiumCardConversionTask : BaseTask
	{
		/// <summary>
		/// POSTパラメーター
		/// </summary>
		private class PostParam : BaseParam
		{
			// 変換元通常カードのカードID
			public int base_card_id;

			// 変換元通常カードの作成枚数
			public int base_card_number;

			// 変換後カードの作成枚数
			public int create_number;
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PremiumCardConversionTask()
		{
			this.type = ApiType.Type.PremiumCardConversion;
		}

		/// <summary>
		/// パラメータをセット
		/// </summary>
		/// <param name="normalCardId">カードID</param>
		/// <param name="normalCardNumber">作成枚数</param>
		public void SetParameter( int normalCardId, int normalCardNumber )
		{
			PostParam param = new PostParam();
			param.base_card_id = normalCardId;
			param.base_card_number = normalCardNumber;
			// One resulting card is always requested, whatever source count is passed in.
			param.create_number = 1;

			this.Params = param;
		}

		/// <summary>
		/// データの解析.
		/// </summary>
		protected override int Parse()
		{
			int errorCode = base.Parse();
			if ( errorCode != 1 )
			{
				return errorCode;
			}

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);

            return errorCode;
		}
	}
}
