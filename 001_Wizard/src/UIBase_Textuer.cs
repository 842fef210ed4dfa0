/*
 * MonoBehaviour holding a UITexture reference alongside a texture name string.
 */
using UnityEngine;

/** UI控件之基类 脚本：UI控件之基类 **/
public class UIBase_Textuer : MonoBehaviour { 


    public UITexture texObj;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string TextuerName=string.Empty;

}
