/*
 * Parses one row of string columns into a tutorial step number, screen coordinates, background
 * file name and subtitle flag.
 */
namespace Wizard
{
	/// <summary>
	/// チュートリアル情報マスタモデル
	/// </summary>
	public class TutorialAreaSelect
	{
		public int _tutorialStep;	// 表示するステップ
		public string _bg_file_name = string.Empty;	//背景ファイルネーム
		public float _x_coordinate;	
		public float _y_coordinate;
		public int _show_subtitles;	// 会話・字幕表示フラグ(0 = 表示せず, 1 = 表示)

		// インデックス
		private int _index;
		
		/// <summary>
		/// チュートリアル情報マスタのコンストラクタ
		/// </summary>
		public TutorialAreaSelect( string[] columns )
		{
			// Column order differs from field order: step, x, y, background name, then subtitle
			// flag.
			_tutorialStep = int.Parse(columns[_index++]);
			_x_coordinate = float.Parse(columns[_index++]);
			_y_coordinate = float.Parse(columns[_index++]);
			_bg_file_name = columns[_index++];
			_show_subtitles = int.Parse(columns[_index++]);
		}
	}
}
