/*
 * Memoizes keyword lists by card id, so each id is looked up once; later params with the same id
 * get the first result.
 */
using System.Collections.Generic;
using Wizard;

public class CardKeyWordCache
{

	private Dictionary<int, IList<string> >		_cache	= new Dictionary<int, IList<string>>();

	public IList<string> Get( CardParameter param )
	{
		IList<string> cache;
		if ( _cache.TryGetValue( param.CardId, out cache ) )
		{
			return cache;
		}

		var keywords	= BattleKeywordInfoListMgr.GetKeywords( param );
		_cache[ param.CardId ]	= keywords;
		return keywords;
	}
}
