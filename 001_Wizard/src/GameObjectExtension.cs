/*
 * Extension method that sets a GameObject's layer and, unless isSetChildren is false, walks its
 * Transform children recursively so every descendant gets the same layer.
 */
using UnityEngine;

public static class GameObjectExtension
{
    /// <summary>
    /// レイヤーをセットする
    /// </summary>
    /// <param name="gameObject">ゲームオブジェクト</param>
    /// <param name="layer">レイヤー</param>
    /// <param name="isSetChildren">子にも反映するか</param>
    public static void SetLayer( this GameObject gameObject, int layer, bool isSetChildren = true )
    {
        if( gameObject == null )
        {
            return;
        }

        gameObject.layer = layer;

        if( isSetChildren )
        {
            foreach( Transform t in gameObject.transform )
            {
                // The flag is passed down so grandchildren are reached too; a null object simply
                // returns.
                SetLayer( t.gameObject, layer, isSetChildren );
            }
        }
    }

}
