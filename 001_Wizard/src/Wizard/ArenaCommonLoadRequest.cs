using System;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 共通Arenaロビー情報の初期化パラメーター.
	/// </summary>
	public class ArenaCommonLobbyInitParam
	{
		public int		ClassId					{ get; set; }	// 自分のジョブID
		public int		BattleMaxNum			{ get; set; }	// バトルできる回数
		public int		BattleWinNum			{ get; set; }	// バトルで勝利した回数
		public bool[]	BattleResultList		{ get; set; }	// バトル履歴
		public Action	BattleButtonClickCallback		{ get; set; }	// バトルボタンを押した際のコールバック
		public Action	RewardReceiveButtonClickCallback	{ get; set; }	// 勝利報酬を受け取るボタンを押した際のコールバック
		public NetworkDefine.MAINTENANCE_TYPE?	BattleMaintenanceType	{ get; set; }	// バトルするにあたって非表示にするメンテナンス情報(Arena : arena, Colosseum : colosseum).
	}

	/// <summary>
	/// 共通Arenaロビー情報の初期化時読み込みリクエスト.
	/// </summary>
	public class ArenaCommonLobbyLoadRequest
	{
		/// <summary> アセット読み込み要求リスト.</summary>
		public List<string> LoadAssetList { get; set; }

		/// <summary> 読み込み完了後に呼ばれるコールバック.</summary>
		public Action LoadEndCallback { get; set; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ArenaCommonLobbyLoadRequest()
		{
			// The list is created here so callers can add paths without a null check.
			this.LoadAssetList = new List<string>();
		}
	}
}
