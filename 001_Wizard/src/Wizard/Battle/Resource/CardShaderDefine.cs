using UnityEngine;

namespace Wizard.Battle.Resource
{
	/// <summary>
	/// The shaders of card materials: a material loaded from an asset bundle gets the shader of the
	/// same name of this build again.
	/// </summary>
	public static class CardShaderDefine
	{
		public static void ReplaceShader(Material material)
		{
			if (material == null || material.shader == null)
			{
				return;
			}
			var shader = Shader.Find(material.shader.name);
			if (shader != null)
			{
				material.shader = shader;
			}
		}
	}
}
