using UnityEngine;

namespace Wizard {
	/// <summary>
	/// ギルドメインページ
	/// </summary>
	public class Guild : UIBase
	{
		/// <summary>
		/// ギルド管理クラス
		/// </summary>
		[SerializeField] private GuildManager _guildManager;

        /// <summary>
		/// 初回起動時
		/// </summary>
		public override void onFirstStart()
		{
			// フッターメニュー表示
			IsShowFooterMenu = true;

			// The footer flag is set before base.onFirstStart, which may read it.
			base.onFirstStart();
		}

		/// <summary>
		/// 毎回の起動
		/// </summary>
		protected override void onOpen()
		{
			base.onOpen();

            // タイトル
            // 仮にギルド
            var titleLabel = Data.SystemText.Get("Guild_0001");
			var title = UIManager.GetInstance().CreateTopBar(gameObject, titleLabel).gameObject;
			// The top bar goes on the MyPage layer so the page camera renders it.
			title.layer = LayerMask.NameToLayer("MyPage");

			// ギルド管理 初期化と開始
			_guildManager.Init(
				() =>
				{
					// 画面遷移を終了する
					UIManager.GetInstance().OnReadyViewScene ();
				});
		}

		/// <summary>
		/// 標準の背景レイアウトを使用するか
		/// </summary>
		public override bool IsUseCommonBackground()
		{
			return true;
		}

        /// <summary>
        /// 終了時
        /// </summary>
        protected override void onClose()
		{
			// ギルド管理の終了処理を呼ぶ
			_guildManager.Close();

			base.onClose();
		}
	}

}
