using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// カードパック名の一覧 (マスター card_set_name: id, 正式名, 短縮名, 基本・パックか)
	/// </summary>
	public class CardSetNameMgr
	{
		private readonly List<CardSetName> _list = new List<CardSetName>();
		private readonly List<CardSetName> _basicAndPackList = new List<CardSetName>();

		public void Add(CardSetName cardSetName, bool isBasicOrPack)
		{
			_list.Add(cardSetName);
			if (isBasicOrPack)
			{
				_basicAndPackList.Add(cardSetName);
			}
		}

		/// <summary>
		/// An id the master does not hold gives a name made of the id itself.
		/// </summary>
		public CardSetName Get(string id)
		{
			var cardSetName = _list.Find(x => x.ID == id);
			return cardSetName ?? new CardSetName(id, id, id);
		}

		/// <summary>
		/// 基本セットとカードパックの一覧 (新しいリスト)
		/// </summary>
		public List<CardSetName> GetListBasicAndPack()
		{
			return new List<CardSetName>(_basicAndPackList);
		}
	}
}
