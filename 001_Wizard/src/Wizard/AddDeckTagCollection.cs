/*
 * Runs the add-deck effects among this collection's tags for one timing. Nothing runs for a null
 * owner or an empty collection. Otherwise, each tag whose condition holds for the owner's field
 * and its ParamQuery is checked for an AIAddDeck argument.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class AddDeckTagCollection : TagCollection
	{
		public AddDeckTagCollection(){}
		public AddDeckTagCollection(AddDeckTagCollection param) : base(param){}

		public void ExecuteAddDeck(AIVirtualCard tagOwner, List<int> playPtn, AIScriptTokenArgType timing)
		{
			if (tagOwner == null || !this.HasTag)
				return;

			var field = tagOwner.SelfField;
			AIParamQuery paramQuery = field.ParamQuery;
				
			// 効果実行.
			for(int i=0; i<this.TagList.Count; i++)
			{
				AIPlayTag tag = this.TagList[i];
				if( tag.CheckCondition(tagOwner, playPtn, paramQuery, field, null, null) == false )
					continue;
				
				// とりあえずオブジェクトをそのまま突っ込んでいく形にしてます.
				if( tag.ArgumentExpressions is AIAddDeck )
				{
					AIAddDeck addDeck = tag.ArgumentExpressions as AIAddDeck; // for短縮
					// Only effects whose TimingType equals the requested timing run; the others
					// are skipped.
					if (addDeck.TimingType == timing)
					{
						addDeck.Execute(tagOwner, field, playPtn, paramQuery, null, null);
					}
				}
			}
		}
	}

}
