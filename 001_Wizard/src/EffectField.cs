/*
 * At Start, swaps each child renderer's shader for a variant whose name has a "(BG)" suffix, when
 * a shader with that name can be found.
 */
using UnityEngine;

public class EffectField : MonoBehaviour {

    /// <summary>Start.</summary>
    private void Start()
    {
        ChangeShader();
    }

    /// <summary>子のRendererのShaderを、"(BG)"付きのShaderがあればそれに差し替える.</summary>
    private void ChangeShader()
    {
        Renderer[] renderer = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderer.Length; ++i)
        {
            // The lookup is by name, so a shader named "X" becomes "X(BG)" if that shader is
            // available; otherwise the shader is looked up again by its own name.
            if (Shader.Find(renderer[i].material.shader.name + "(BG)") != null)
            {
                renderer[i].material.shader = Shader.Find(renderer[i].material.shader.name + "(BG)");
            }
            else
            {
                renderer[i].material.shader = Shader.Find(renderer[i].material.shader.name);
            }
        }
    }
}
