/*
 * Loads the game font from an asset bundle named after Wizard.Global.jpn_font and publishes it
 * through Wizard.Global.GAME_FONT and GAME_FONT_NAME. Each loader is a coroutine: it starts an
 * asynchronous cache request, yields frame by frame until that request's callback sets a local
 * flag, loads the Font from "Font/<name>", and then invokes the optional callback.
 * FontTryChangePersistant uses the persistent pre-manifest cache, and when no font results it
 * clears the bundle cache and restores the fixed default name that FontReset also applies.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

public class FontChanger
{
	public void Start()
	{
	}

	public static IEnumerator FontChange( System.Action callback )
	{
		string font = getFont();
		string loadfilename = "font_" + font + ".unity3d";
		bool isDone = false;
		// The bundle name is lower-cased, so a font value "Xy" yields "font_xy.unity3d".
		string filename = loadfilename.ToLower();

		Toolbox.AssetManager.CacheAsset(filename, () =>
		{
			var handle = Toolbox.AssetManager.GetAssetHandle(filename, true);
			// The handle may be null; the wait below still ends because isDone is set either way.
			if (handle != null) { handle.isMultipleHandleIgnorAsset = true; }
			isDone = true;
		});
		// Yields every frame until the cache callback has run; if that callback never fires, this
		// loop never ends.
		while (!isDone) { yield return 0; }
		
		Wizard.Global.GAME_FONT = Toolbox.ResourcesManager.LoadObject<Font>("Font/"+font, true);
		// GAME_FONT is assigned even when the load returns null, but the name is updated only on
		// success, so a failed load keeps the previous name.
		if (Wizard.Global.GAME_FONT != null)
		{
			Wizard.Global.GAME_FONT_NAME = font;
		}

		if (callback != null)
		{
			callback();
		}
	}

	public static IEnumerator FontTryChangePersistant(Action callback)
	{

		string font = getFont();
		string loadfilename = "font_" + font + ".unity3d";
		bool isDone = false;
		bool isHandle = false;
		string filename = loadfilename.ToLower();

		Toolbox.AssetManager.CachePersistantAssetBeforeManifestLoad(filename, () =>
		{
			var handle = Toolbox.AssetManager.GetAssetHandle(filename, true);
			if(handle != null)
			{
				handle.isMultipleHandleIgnorAsset = true;
				Toolbox.ResourcesManager.RegistTemporaryAsset(filename);
				// isHandle records whether a handle existed; the font is loaded only then,
				// otherwise GAME_FONT is forced to null.
				isHandle = true;
			}
			isDone = true;
		});
		while (!isDone) { yield return 0; }

		if (isHandle)
		{
			Wizard.Global.GAME_FONT = Toolbox.ResourcesManager.LoadObject<Font>("Font/" + font, true);
		}
		else
		{
			Wizard.Global.GAME_FONT = null;
		}

		if (Wizard.Global.GAME_FONT != null)
		{
			Wizard.Global.GAME_FONT_NAME = font;
		}
		else
		{
			// On failure the asset-bundle cache is cleared and the name falls back to the same
			// default FontReset uses, while GAME_FONT stays null.
			Toolbox.AssetManager.ClearAssetCacheAssetBundle();
			Wizard.Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
		}

		if (callback != null)
		{
			callback();
		}
	}

	public static void FontReset()
	{
		Wizard.Global.GAME_FONT = null;
		Wizard.Global.GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
	}

	private static string getFont()
	{
		string ret = Wizard.Global.jpn_font;
		return ret;
	}
}
