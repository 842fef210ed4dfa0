/*
 * Holds inspector-set arrays of Animations and skinned mesh renderers, each kept alongside a
 * string array.
 */
using UnityEngine;

public class SerializeEffectObject : MonoBehaviour
{
    //==============================
    //  メンバ変数
    //==============================
    [SerializeField]
    public Animation[] SerializeAnims;
    [SerializeField]
    public string[] SerializeAnimStr;
    //==============================
    [SerializeField]
    public SkinnedMeshRenderer[] SerializeRenderer;
    [SerializeField]
    public string[] SerializeRendererStr;
}
