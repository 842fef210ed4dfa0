using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// デッキシリーズマスタ情報保持用.
	/// </summary>
	[System.Serializable]
	public class BuildDeckSeries : BaseSeriesData
	{
		private int _index;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="columns">列データ.</param>
		public BuildDeckSeries( string[] columns )
		{
			// Five columns in order: id, name text id, introduction text id, title path, drumroll
			// path.
			this.Id = int.Parse( columns[_index++] );
			this.Name = this.ConvSeriesText( columns[_index++] );		// テキストIDから変換.
			this.Introduction = this.ConvSeriesText( columns[_index++] );		// テキストIDから変換.
			this.TitlePath = columns[_index++];
			this.DrumrollPath = columns[_index++];
		}

		
		/// <summary>
		/// シリーズテキスト変換.
		/// </summary>
		/// <param name="id">テキストID.</param>
		private string ConvSeriesText( string id )
		{
			return Data.Master.GetBuildDeckSeriesText( id );
		}
	}
}
