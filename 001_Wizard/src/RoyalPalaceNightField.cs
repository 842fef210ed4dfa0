/*
 * Night royal palace: field id 14, reusing effect id 4.
 */
using UnityEngine;

public class RoyalPalaceNightField : RoyalPalaceField
{
	public RoyalPalaceNightField(int bgmId) : base(bgmId)
	{
	}

	public override int FieldId
	{
		get
		{
			return 14;
		}
	}

	public override int FieldEffectId
	{
		get
		{
			return 4;
		}
	}
}
