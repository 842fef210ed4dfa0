using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ギルドカテゴリ画面の基底クラス
	/// </summary>
	public abstract class GuildCategoryBase : UIBase
	{
		/// <summary>
		/// Is null until SetGuildManager is called, and subclasses use it in OpenCategory.
		/// </summary>
		protected GuildManager _guildManager;

        /// <summary>
        /// メニューを開く
        /// </summary>
        public abstract void OpenCategory(Action onOpenFinCallBack);

        /// <summary>
        /// カテゴリを閉じる前の前処理を呼び出します
        /// </summary>
        public abstract void ReadyCloseCategory();
        
        /// <summary>
		/// メニューを閉じる
		/// </summary>
		public abstract void CloseCategory();

		/// <summary>
		/// ギルドマネージャーのセット
		/// </summary>
		/// <param name="guildManager"></param>
		public void SetGuildManager(GuildManager guildManager)
		{
			_guildManager = guildManager;
		}
	}
}
