using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The size of the game's window: the one chosen in the settings is kept and given back on the
	/// next start, and so is a window resized by hand.
	/// </summary>
	public class WindowResize
	{
		private const string WIDTH_KEY = "WINDOW_RESIZE_WIDTH";
		private const string HEIGHT_KEY = "WINDOW_RESIZE_HEIGHT";

		private int _lastWidth;
		private int _lastHeight;

		public static void SetResolution(int width, int height)
		{
			Screen.SetResolution(width, height, Screen.fullScreen);
			Save(width, height);
		}

		/// <summary>
		/// Gives the window the size kept last; nothing kept leaves it as it is.
		/// </summary>
		public void SetSavedResolutionSettings()
		{
			if (PlayerPrefs.HasKey(WIDTH_KEY) && PlayerPrefs.HasKey(HEIGHT_KEY))
			{
				Screen.SetResolution(PlayerPrefs.GetInt(WIDTH_KEY), PlayerPrefs.GetInt(HEIGHT_KEY), Screen.fullScreen);
			}
			_lastWidth = Screen.width;
			_lastHeight = Screen.height;
		}

		/// <summary>
		/// Each frame: a window whose size changed is kept at its new size. A full screen is not a
		/// window size and is not kept.
		/// </summary>
		public void Update()
		{
			if (Screen.width == _lastWidth && Screen.height == _lastHeight)
			{
				return;
			}
			_lastWidth = Screen.width;
			_lastHeight = Screen.height;
			if (!Screen.fullScreen)
			{
				Save(_lastWidth, _lastHeight);
			}
		}

		private static void Save(int width, int height)
		{
			PlayerPrefs.SetInt(WIDTH_KEY, width);
			PlayerPrefs.SetInt(HEIGHT_KEY, height);
			PlayerPrefs.Save();
		}
	}
}
