/*
 * Gives an NGUI sprite a custom shader by cloning its atlas's sprite material with that shader.
 * Clones live in a static cache, keyed first by atlas and then by either the shader (shared across
 * sprites) or this sprite alone. SetShader switches the shader or sharing mode and marks the
 * sprite changed, so the material getter looks the material up again. OnDestroy frees only a
 * sprite's private material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class UIShaderSprite : UISprite
    {
        [SerializeField] Shader _shader;
        private Material _material;
        private bool _isSharedMaterial = true;
        private static Dictionary<int, Dictionary<int, Material>> _materialDic = new Dictionary<int, Dictionary<int, Material>>(); // key1 : atlasのインスタンスID  key2 : 以下の処理によって算出した値

        public override Material material
        {
            get
            {
                if (_shader != null && atlas != null)
                {
                    // The lookup reruns only when no material is held or the sprite is marked
                    // changed. A cached material that Unity has destroyed compares equal to null
                    // and is rebuilt.
                    if (_material == null || mChanged)
                    {
                        Dictionary<int, Material> dic;
                        if (!_materialDic.TryGetValue(atlas.GetInstanceID(), out dic))
                        {
                            _materialDic[atlas.GetInstanceID()] = dic = new Dictionary<int, Material>();
                        }
                        // In shared mode every sprite on this atlas with the same shader gets one
                        // material. Otherwise the key is this sprite's own instance ID.
                        var id = _isSharedMaterial ? _shader.GetInstanceID() : GetInstanceID();
                        if (!dic.TryGetValue(id, out _material) || _material == null)
                        {
                            if (atlas != null)
                            {
                                dic[id] = _material = new Material(atlas.spriteMaterial) { shader = _shader };
                            }
                        }
                    }
                    return _material;
                }
                // Without a shader the atlas material is used unchanged; without an atlas the
                // result is null.
                return atlas != null ? atlas.spriteMaterial : null;
            }
        }

        public void SetShader(Shader shader, bool isSharedMaterial = true)
        {
            _shader = shader;
            _isSharedMaterial = isSharedMaterial;
            
            mChanged = true;
            // An existing draw call has its shader replaced right away as well.
            if (drawCall != null)
            {
                drawCall.shader = shader;
            }
        }

        private void OnDestroy()
        {
            Dictionary<int, Material> dic;
            // Shared materials stay cached for other sprites. Only the entry keyed by this
            // sprite's ID is destroyed and removed.
            if (!_isSharedMaterial && _shader != null && atlas != null
                && _materialDic.TryGetValue(atlas.GetInstanceID(), out dic))
            {
                var mat = (Material)null;
                var id = GetInstanceID();
                if (dic.TryGetValue(id, out mat))
                {
                    Destroy(mat);
                    dic.Remove(id);
                }
            }
        }
    }
}
