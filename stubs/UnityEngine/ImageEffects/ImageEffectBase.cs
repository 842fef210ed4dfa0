// Stand-in for the engine's standard image effects (post-processing scripts on a camera). Nothing
// is drawn: an effect keeps its shader and material.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        Material m_Material;

        // An effect without a shader turns itself off, as the engine's does.
        protected virtual void Start()
        {
            if (shader == null) enabled = false;
        }

        protected Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material(shader);
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material != null) DestroyImmediate(m_Material);
        }
    }

    public class BloomOptimized : MonoBehaviour
    {
        // The texture the bloom reads as its source.
        public RenderTexture sourceRT;
    }
}
