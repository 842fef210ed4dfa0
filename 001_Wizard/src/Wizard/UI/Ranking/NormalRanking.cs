using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングの標準型
	/// </summary>
	public class NormalRanking : BaseRanking
	{
		/// <summary>
		/// 標準型ランキング
		/// </summary>
		/// <param name="itemMaxNum"></param>
		public void Create( int itemMaxNum )
		{
			// The standard ranking needs only the common header, error message and rows.
			CreateCommon( itemMaxNum );
		}
	}
}
