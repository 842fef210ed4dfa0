using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 2Dエフェクト生成パラメータ。
	/// </summary>
	public class Effect2dCreateParam
	{
		/// <summary>
		/// 親GameObject
		/// </summary>
		public GameObject Parent { get; set; }

		/// <summary>
		/// エフェクト名。
		/// </summary>
		public string EffectName { get; set; }

		/// <summary>
		/// カラーコード。
		/// </summary>
		public eColorCodeId? ColorCode { get; set; }

		/// <summary>
		/// 初期状態が表示状態か。
		/// </summary>
		public bool InitActive { get; set; }

		/// <summary>
		/// マテリアルセット終了時のコールバック。
		/// </summary>
		public Action MaterialSetEndCallback { get; set; }

		/// <summary>
		/// 破棄時のアンロード対象アセットリスト。
		/// </summary>
		public List<string> UnloadAssetList { get; set; }

		/// <summary>
		/// 有効なパラメータか。
		/// </summary>
		public bool IsValid { get { return Parent != null && EffectName != null && UnloadAssetList != null; } }

		/// <summary>
		/// インスタンス生成。
		/// </summary>
		public Effect2dCreateParam()
		{
		}
	}
}
