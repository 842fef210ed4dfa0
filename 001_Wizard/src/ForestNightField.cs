/*
 * Reuses all of ForestField's behavior, overriding only FieldId to 11 and FieldEffectId to 1.
 */
using UnityEngine;

public class ForestNightField : ForestField {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ForestNightField( int bgmId ) : base( bgmId ) { }


    public override int FieldId { get { return 11; } }


    public override int FieldEffectId { get { return 1; } }
}
