/**
 *  @file EmptyDeckInfoTask.cs
 *  @brief 使ってない課金デッキを取得
 */

using UnityEngine;
using Wizard;

namespace Wizard
{
	/// 空きデッキ情報取得Taskクラス
	public class EmptyDeckInfoTask : BaseTask
	{
		public class EmptyDeckInfoTaskParam : BaseParam
		{
			public int deck_format;
		};

		/// コンストラクタ
		public EmptyDeckInfoTask()
		{
			// タスクの種類を記載
			type = ApiType.Type.EmptyDeckInfo;
		}

		public void SetParameter(Format f)
		{
			// リクエストパラメータ情報を保持しておく
			var param = new EmptyDeckInfoTaskParam();
			// Only the format is sent, as its API integer.
			param.deck_format = Data.FormatConvertApi(f);
			Params = param;
		}

		/// <summary>
		/// On success the server's empty_deck_num is written to Data.EmptyDeckInfo.EmptyDeckID,
		/// replacing any earlier value; on any other result code nothing is written.
		/// </summary>
		protected override int Parse()
		{
			// Parse内でのステータスを見て、OKだったら処理してRetを返している
			int ret = base.Parse();
			// =Successで無ければ、そこで終わり！
			if (ret != (int)RequestCommands.Ret.Success)
			{
				return ret;
			}

			// Json形式でResponseDataに保存されているので、解析
			Data.EmptyDeckInfo.EmptyDeckID = ResponseData["data"]["empty_deck_num"].ToInt();

			return ret;
		}
	};
}
