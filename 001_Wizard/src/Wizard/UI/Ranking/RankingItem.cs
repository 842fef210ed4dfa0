using UnityEngine;

namespace Wizard.UI.Ranking
{
	/// <summary>
	/// ランキングアイテム
	/// </summary>
	public class RankingItem : MonoBehaviour
	{
		/// <summary>
		/// 自分を識別するマーク
		/// </summary>
		[SerializeField]
		public UILabel _youMarkLabel;

		/// <summary>
		/// 背景
		/// </summary>
		[SerializeField]
		public UISprite _sprite_base;

		/// <summary>
		/// クラスシンボル
		/// </summary>
		[SerializeField]
		public UITexture _tex_emblem;

		/// <summary>
		/// 国旗
		/// </summary>
		[SerializeField]
		public UITexture _tex_country;

		/// <summary>
		/// ランクアイコン
		/// </summary>
		[SerializeField]
		public UITexture _tex_rankIcon;

		/// <summary>
		/// ランク装飾
		/// </summary>
		[SerializeField]
		public UITexture _tex_degree;

		/// <summary>
		/// 順位ラベル
		/// </summary>
		[SerializeField]
		public UILabel _label_order;

		/// <summary>
		/// プレイヤー名
		/// </summary>
		[SerializeField]
		public UILabel _label_playerName;

		/// <summary>
		/// 勝利数
		/// </summary>
		[SerializeField]
		public UILabel _label_winNum;

		/// <summary>
		/// 勝利数の単位
		/// </summary>
		[SerializeField]
		public UILabel _label_winNumUnit;
	}
}
