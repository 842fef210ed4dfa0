/*
 * Card creator that only forwards its root GameObject to CardCreatorBase.
 */
using UnityEngine;

/// <summary>
/// スペルのカードを生成します。
/// </summary>
public class SpellCardCreator :CardCreatorBase
{
    public SpellCardCreator(GameObject rootObject) :
        base(rootObject)
    {
        //NOP
    }
}
