/*
 * Hill field variant reporting id 23, which selects HillField's id-23 effects.
 */
using UnityEngine;

internal class HillRiotingField : HillField
{
	public HillRiotingField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 23;
}
