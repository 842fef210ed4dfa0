/*
 * Holds sleeves in the order they were added and looks them up by id; the flag setters go through
 * the same lookup.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 全スリーブ. An id the master does not hold gives the default sleeve.
	/// </summary>
	public class SleeveMgr
	{
		private readonly List<Sleeve> _list = new List<Sleeve>();

		public void Add(Sleeve sleeve)
		{
			_list.Add(sleeve);
		}

		public Sleeve Get(long id)
		{
			var sleeve = _list.Find(x => x.sleeve_id == id);
			// An unknown id falls back to the default sleeve, so its flags get set instead. With
			// duplicate ids the first added wins.
			if (sleeve == null && id != DeckData.DEFAULT_SLEEVE_ID)
			{
				sleeve = _list.Find(x => x.sleeve_id == DeckData.DEFAULT_SLEEVE_ID);
			}
			return sleeve;
		}

		public void Acquired(long id)
		{
			var sleeve = Get(id);
			if (sleeve != null) { sleeve.Acquired(); }
		}

		public void SetNew(long id)
		{
			var sleeve = Get(id);
			if (sleeve != null) { sleeve.SetNew(); }
		}

		public void UnsetNew(long id)
		{
			var sleeve = Get(id);
			if (sleeve != null) { sleeve.UnsetNew(); }
		}
	}
}
