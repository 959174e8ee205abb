// Stand-in for the Standard Assets image effects (headless): base component holding the effect's shader and material.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material m_Material;

        /// <summary>Made from shader on first use.</summary>
        protected Material material
        {
            get
            {
                if (m_Material == null) { m_Material = new Material(shader); m_Material.hideFlags = HideFlags.HideAndDontSave; }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material) DestroyImmediate(m_Material);
        }
    }
}
