/**
 *  @file	DeckInfoTask.cs
 *  @brief	デッキ情報取得
 */

using LitJson;
using UnityEngine;
using Wizard;

namespace Wizard
{
	/// デッキ情報取得クラス
	public class DeckInfoTask : BaseTask
	{
		public class DeckInfoTaskParam : BaseParam
		{
			public int deck_no;
			public int deck_format;
		};

		/// <summary>
		/// Format given to SetParameter, kept so Parse knows which response keys to read and under
		/// which format to store the decks.
		/// </summary>
		private Format _format;

		public DeckInfoTask()
		{
			// タスクの種類を記載
			type = global::ApiType.Type.DeckInfo;
		}

		/// Taskパラメータの設定関数
		public void SetParameter(int deck_no, Format format)
		{
			DeckInfoTaskParam param = new DeckInfoTaskParam();
			param.deck_no = deck_no;
			param.deck_format = global::Wizard.Data.FormatConvertApi(format);
			Params = param;

			// Parse reads this field, so a task parsed without a SetParameter call would use
			// default(Format).
			_format = format;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if(ret != (int)global::RequestCommands.Ret.Success)
			{
				return ret;
			}

			// 自分のデッキを保存
			if (ResponseData["data"].Keys.Contains("user_deck"))
			{
				// Only Rotation, Unlimited and PreRotation store the single user_deck; any other
				// format, All included, falls through and stores nothing here.
				switch(_format)
				{
					case Format.Rotation:
						GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck"], true, Format.Rotation);
						break;
					case Format.Unlimited:
						GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck"], true, Format.Unlimited);
						break;
					case Format.PreRotation:
						GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck"], true, Format.PreRotation);
						break;
				}
			}
			// フォーマットに指定きが無い場合はJsonDataとして取得してくる
			if (_format == Format.All)
			{
				GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck_rotation"], true, Format.Rotation);
				GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck_unlimited"], true, Format.Unlimited);
				if(ResponseData["data"].Keys.Contains("user_deck_pre_rotation")) {
					GameMgr.GetIns().GetDataMgr().SetCustomDeck(ResponseData["data"]["user_deck_pre_rotation"], true, Format.PreRotation);
				}
			}

			// Maintenance card ids are stored on every successful parse, whatever the format.
			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);

			return ret;
		}
	}
}
