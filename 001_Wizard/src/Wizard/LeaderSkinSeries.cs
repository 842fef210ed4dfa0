/*
 * Builds one leader skin series record from a row of string columns. The name, set name and
 * introduction columns are looked up through Data.Master, and the other columns are stored as
 * given or parsed.
 */
namespace Wizard
{
	/// <summary>
	/// リーダースキンシリーズマスターモデル
	/// </summary>
	public class LeaderSkinSeries : BaseSeriesData
	{
		public string SetName { get; private set; }
		public bool IsLargeImage { get; private set; }

		private int index;
		
		/// <summary>
		/// リーダースキンシリーズマスターのコンスタクタ
		/// </summary>
		public LeaderSkinSeries( string[] columns )
		{
			// The index advances once per field, so columns must come in exactly this order.
			Id				= int.Parse( columns[index++] );
			Name			= ConvSeriesText( columns[index++] );
			SetName			= ConvSeriesText( columns[index++] );
			Introduction	= ConvSeriesText( columns[index++] );
			TitlePath		= columns[index++];
			DrumrollPath	= columns[index++];
			// Only the value 1 gives true; any other integer gives false.
			IsLargeImage	= int.Parse( columns[index++] ) == 1 ? true : false;
		}

		private string ConvSeriesText( string id )
		{
			return Data.Master.GetLeaderSkinSeriesText( id );
		}
	}
}
