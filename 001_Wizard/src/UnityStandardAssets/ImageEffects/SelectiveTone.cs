/*
 * Image effect that renders the camera into its own screen-sized texture, then blits that through
 * a gradation-map material into the camera's previous target. OnPreRender creates the texture on
 * first use and swaps the target. OnRenderImage sets the gradation and stencil values and blits
 * back. OnDisable releases the texture and restores the previous target.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	[AddComponentMenu("Image Effects/Color Adjustments/Selective Tone")]
	public class SelectiveTone : ImageEffectBase
	{
		//--------------------------------------------------
		#region PublicProperty
	
		public Texture gradationMap;
		public float uOffset;

		#endregion

		//--------------------------------------------------
		#region PrivateProperty
	
		Camera m_PostEffectCamera;
		RenderTexture m_PrevRT;
		RenderTexture m_LocalRT;
		public int markedRef = 1;

		#endregion
	
		private void OnRenderImage (RenderTexture source, RenderTexture destination) {
			material.SetTexture ("_GradationTex", gradationMap);
			material.SetFloat ("_GradationOffsetU", uOffset);
			material.SetInt ("_StencilRef", markedRef);
			m_PostEffectCamera.targetTexture = m_PrevRT;
			Graphics.Blit (source, m_PrevRT, material);
		}

		//--------------------------------------------------
		#region InitializeMono

		protected override void Start ()
		{
			base.Start ();
			m_PostEffectCamera = this.GetComponent<Camera>();
		}

		protected override void OnDisable()
		{
			if (null != m_LocalRT) {
				m_LocalRT.Release ();
				m_LocalRT = null;
				
				m_PostEffectCamera.targetTexture = m_PrevRT;
			}
			base.OnDisable();
		}

		private void OnPreRender () {
			if (null == m_LocalRT) {
				// Created once at the current screen size when first needed, with a 24-bit depth
				// buffer.
				m_LocalRT = new RenderTexture(	Screen.width, Screen.height, 24);
				m_LocalRT.name = "SelectiveToneRT";
				m_LocalRT.Create ();
			}

			// The previous target is saved each frame so OnRenderImage can blit into it and put it
			// back on the camera.
			m_PrevRT = m_PostEffectCamera.targetTexture;
			m_PostEffectCamera.targetTexture = m_LocalRT;
		}
		#endregion
	}
}
