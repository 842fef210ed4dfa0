/*
 * Locks or unlocks a card on the server and mirrors the change locally. SetParameter keeps the
 * request in _param as well as Params. After a successful response, Parse reads that same object
 * to add the card to, or remove it from, the data manager's favorite list.
 */
using System;
using System.Collections.Generic;
using Wizard;
using LitJson;

namespace Wizard
{
	public class CardProtectTask : BaseTask
	{
		public class CardProtectTaskParam : BaseParam
		{
			public int card_id;
			public bool is_protected; // ロックするかどうかフラグ（true=する、false=しない）
		}


        /// <summary>
        /// Parse reads this, so SetParameter must have been called first.
        /// </summary>
        CardProtectTaskParam _param;
		public CardProtectTask()
		{
			this.type = ApiType.Type.CardProtect;
		}

		public void SetParameter(int card_id, bool is_protected)
		{
            _param = new CardProtectTaskParam();
            _param.card_id = card_id;
			_param.is_protected = is_protected;

			this.Params = _param;
		}

		protected override int Parse()
		{
			int errorCode = base.Parse();
			if ( errorCode != 1 )
			{
				return errorCode;
			}
			List<int> favoriteCardList = GameMgr.GetIns().GetDataMgr().FavoriteCardList;
            // List.Add does not check for duplicates, and List.Remove removes only the first
            // match.
            if (_param.is_protected) {
                favoriteCardList.Add(_param.card_id);
            } else {
                favoriteCardList.Remove(_param.card_id);
            }

			return errorCode;
		}
	}
}
