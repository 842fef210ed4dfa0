/*
 * Fills one sleeve series from a master row: columns 1 and 2 are looked up as sleeve product
 * texts, and the image paths are kept as given.
 */
namespace Wizard
{
	/// <summary>
	/// スリーブシリーズマスター1件 (id, 名前テキストID, 紹介テキストID, タイトル画像, ドラムロール画像)
	/// </summary>
	public class SleeveSeries : BaseSeriesData
	{
		public SleeveSeries(string[] columns)
		{
			// int.Parse throws on a first column that is not a whole number, so no series is built
			// from that row.
			this.Id = int.Parse(columns[0]);
			this.Name = Data.Master.GetSleeveProductText(columns[1]);
			this.Introduction = Data.Master.GetSleeveProductText(columns[2]);
			this.TitlePath = columns[3];
			this.DrumrollPath = columns[4];
		}
	}
}
