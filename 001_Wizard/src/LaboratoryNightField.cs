/*
 * Laboratory variant with id 17 that reports effect id 7 and skips the book fall.
 */
using UnityEngine;

public class LaboratoryNightField : LaboratoryField
{
	public LaboratoryNightField(int bgmId)
		: base(bgmId)
	{
	}

	public override int FieldId => 17;

	public override int FieldEffectId => 7;
}
