/*
 * Card creator that only passes its root GameObject to CardCreatorBase.
 */
using UnityEngine;

public class ClassCardCreator : CardCreatorBase
{
    public ClassCardCreator(GameObject rootObject) :
        base(rootObject)
    {
        //NOP
    }

}
