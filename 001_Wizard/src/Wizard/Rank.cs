/*
 * Parses one row of string columns into a rank's ID, name and path, in that column order.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ランクマスターモデル
	/// </summary>
	public class Rank
	{
		public int rank_id;
		public string rank_name;
		public string rank_path;
		
		private int index;
		
		/// <summary>
		/// ランクマスターのコンスタクタ
		/// </summary>
		public Rank(string[] columns)
		{
			rank_id = int.Parse(columns[index++]);
			rank_name = columns[index++];
			rank_path = columns[index++];
		}
	}
}
