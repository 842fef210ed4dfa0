// Stand-in for NGUI's Localization: the languages of the "Localization" text resource (the names in
// its first line, after the key column) and the language chosen, kept in the player preferences.
using UnityEngine;

public static class Localization
{
    private static string[] mLanguages;
    private static bool mLoaded = false;

    public static string[] knownLanguages
    {
        get
        {
            if (!mLoaded)
            {
                mLoaded = true;
                TextAsset asset = Resources.Load<TextAsset>("Localization");
                if (asset != null)
                {
                    string header = asset.text.Split('\n')[0].Trim();
                    string[] columns = header.Split(',');
                    if (columns.Length > 1)
                    {
                        mLanguages = new string[columns.Length - 1];
                        System.Array.Copy(columns, 1, mLanguages, 0, mLanguages.Length);
                    }
                }
            }
            return mLanguages;
        }
    }

    public static string language
    {
        get
        {
            string[] languages = knownLanguages;
            string fallback = languages != null && languages.Length > 0 ? languages[0] : "English";
            return PlayerPrefs.GetString("Language", fallback);
        }
        set
        {
            PlayerPrefs.SetString("Language", value);
        }
    }
}
