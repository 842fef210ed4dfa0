using System;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Frame rate, screen resolution and the quality levels of the machine. Registers itself in
	/// Toolbox in Start.
	/// </summary>
	public class QualityManager : MonoBehaviour, IManager
	{
		public enum GPUQualityLevel
		{
			Low = 0,
			Middle,
			High,
			VeryHigh,
		}

		public enum MemoryQualityLevel
		{
			Low = 0,
			High,
		}

		//メモリがこれ以上ならHigh
		private const long HIGH_MEMORY_BYTES = 4L * 1024 * 1024 * 1024;

		private static int frameRate = 30;

		void Start()
		{
			Toolbox.QualityManager = this;
		}

		void OnDestroy()
		{
		}

		public static int GetFrameRate()
		{
			return frameRate;
		}

		public void SetFrameRate(int rate)
		{
			frameRate = rate;
			Application.targetFrameRate = rate;
		}

		public void ChangeResolution(float width, float height, bool isFullscreen)
		{
			Screen.SetResolution((int)width, (int)height, isFullscreen);
		}

		/// <summary>
		/// There is no graphics device of the engine's here, so the GPU counts as Low.
		/// </summary>
		public static GPUQualityLevel GetGPUQualityLevel()
		{
			return GPUQualityLevel.Low;
		}

		public static MemoryQualityLevel GetMemoryQualityLevel()
		{
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >= HIGH_MEMORY_BYTES ? MemoryQualityLevel.High : MemoryQualityLevel.Low;
		}
	}
}
