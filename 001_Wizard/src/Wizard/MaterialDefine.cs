using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// マテリアル
	/// </summary>
	public static class MaterialDefine
	{
		/// <summary>
		/// ステンシルバッファ参照用のマテリアルを作成
		/// </summary>
		/// <param name="stencil">ステンシルバッファ値</param>
		public static Material CreateNguiStencilMaskMaterial(int stencil = 0x1)
		{
			// Shader.Find needs this shader included in the build; stencil defaults to 1.
			Material ret = new Material(Shader.Find("/Unlit/UIMask"));
			ret.SetInt("_StencilMask", stencil);

			return ret;
		}
	}
}
