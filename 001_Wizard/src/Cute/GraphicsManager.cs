/*
 * Makes the first camera rendered in each pass clear to transparent black. Every camera pre-render
 * is watched, and a depth lower than the last one seen marks a new first camera. setFirstCamera
 * puts back the previous camera's clear flags before switching the new one to SolidColor with
 * Color.clear, and OnDisable puts them back and unsubscribes.
 */
using UnityEngine;

namespace Cute
{
	public class GraphicsManager : MonoBehaviour
	{
		/// <summary>
		/// FirstCameraClear用の設定値
		/// </summary>
		internal struct FirstCamera
		{
			/// <summary>
			/// First Camera Clear の対象カメラ
			/// </summary>
			public Camera camera;
			/// <summary>
			/// backupClearFlags の 元になる値
			/// </summary>
			public CameraClearFlags originalClearFlags;
			public FirstCamera(Camera cam, CameraClearFlags flags)
			{
				camera = cam;
				originalClearFlags = flags;
			}
		}

		private FirstCamera m_FirstCamera = new FirstCamera(null, CameraClearFlags.Nothing);

		private float PrevDepth = float.MaxValue;

		void OnEnable()
		{
			Camera.onPreRender += OnCameraPreRender;
		}

		/// <summary>
		/// 無効時処理
		/// </summary>
		void OnDisable()
		{
			Camera.onPreRender -= OnCameraPreRender;
			setFirstCamera(null);
		}

		public void OnCameraPreRender(Camera cam)
		{
			// Cameras render in ascending depth, so a drop in depth starts a new pass. PrevDepth
			// begins at float.MaxValue so the very first camera qualifies.
			if (cam.depth < PrevDepth)
			{
				if ((null == m_FirstCamera.camera) || !isFirstCamera(cam))
				{
					setFirstCamera(cam);
				}
			}

			PrevDepth = cam.depth;
		}

		/// <summary>
		/// FirstCameraを設定します
		/// </summary>
		/// <param name="cam">Cam.</param>
		private void setFirstCamera(Camera cam)
		{
			if (null != m_FirstCamera.camera)
			{
				m_FirstCamera.camera.clearFlags = m_FirstCamera.originalClearFlags;
			}
			if (null != cam)
			{
				m_FirstCamera.camera = cam;
				m_FirstCamera.originalClearFlags = cam.clearFlags;
				cam.clearFlags = CameraClearFlags.SolidColor;
				cam.backgroundColor = Color.clear;
			}
			else
			{
				m_FirstCamera.camera = null;
				m_FirstCamera.originalClearFlags = CameraClearFlags.Nothing;
			}
		}

		/// <summary>
		/// 対象のカメラかを判定します
		/// </summary>
		/// <returns><c>true</c>, if first camera was ised, <c>false</c> otherwise.</returns>
		/// <param name="cam">Cam.</param>
		private bool isFirstCamera(Camera cam)
		{
			// Compares by name, so a different camera with the same name counts as already set.
			return cam.name.Equals(m_FirstCamera.camera.name);
		}
	}
}
