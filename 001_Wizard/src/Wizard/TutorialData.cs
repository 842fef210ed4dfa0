/*
 * Parses one row of string columns into a tutorial popup record: its IDs, title, type, effect
 * paths and positions, and three text lines. The effect columns are split on commas into lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// チュートリアル情報マスタモデル
	/// </summary>
	public class TutorialData
	{
		/// <summary>ポップアップID</summary>
		public int		popup_id;
		/// <summary>チュートリアル番号</summary>
		public int		tutorial_id;
		/// <summary>ポップアップのタイトル</summary>
		public string	popup_title;
		/// <summary> ポップアップの種類 </summary>
		public POPUP_TYPE popup_type;
		/// <summary>説明テキスト</summary>
		public string	text1;
		/// <summary>説明テキスト</summary>
		public string	text2;
		/// <summary>説明テキスト</summary>
		public string	text3;
		
		/// <summary>エフェクトのパス</summary>
		public List<string> effect_path;

		/// <summary>エフェクト起動時の座標</summary>
		public List<string> effect_position;

		/// <summary>インデックス</summary>
		private int		index;
		
		/// <summary>
		/// チュートリアル情報マスタのコンストラクタ
		/// </summary>
		public TutorialData( string[] columns )
		{
			// These empty lists are replaced by the split results below.
			effect_path		= new List<string>();
			effect_position = new List<string>();

			popup_id		= int.Parse(columns[index++]);
			tutorial_id		= int.Parse(columns[index++]);
			popup_title		= columns[index++];
			// The integer maps by declaration order: 0 is TutorialPopupTypeA, 1 is B, 2 is C, 3 is
			// D.
			popup_type		= (POPUP_TYPE)int.Parse(columns[index++]);

			// For example "a,b" gives ["a","b"], and an empty column still yields one empty-string
			// element.
			var pathData		= columns[index++].Split(",".ToCharArray());
			effect_path			= pathData.ToList();

			// Split the same way, and the entries stay unparsed strings.
			var positionData	= columns[index++].Split(",".ToCharArray());
			effect_position		= positionData.ToList();
							
			text1			= columns[index++];
			text2			= columns[index++];
			text3			= columns[index++];
		}

		public enum POPUP_TYPE
		{
			/// <summary>
			/// 下部文字表示と停止（要クリック）
			/// </summary>
			TutorialPopupTypeA,
			/// <summary>
			/// 停止（要クリック）
			/// </summary>
			TutorialPopupTypeB,
			/// <summary>
			/// 下部文字表示
			/// </summary>
			TutorialPopupTypeC,
			/// <summary>
			/// 演出のみ
			/// </summary>
			TutorialPopupTypeD
		}
	}
}
