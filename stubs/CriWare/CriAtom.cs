// Stand-in for CriWare's CriAtom: the cue sheets added by name, the DSP bus setting, the bus
// analyser switch and the category volumes, kept as state. Nothing is played, so every bus level
// reads zero.
using System.Collections.Generic;

public static class CriAtom
{
    private static readonly Dictionary<string, CriAtomCueSheet> mSheets = new Dictionary<string, CriAtomCueSheet>();

    private static string dspBusSetting;
    private static bool busAnalyzerEnabled;

    /// <summary>
    /// Adds the cue sheet under the name (replacing one of that name) and returns it.
    /// </summary>
    public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile)
    {
        var sheet = new CriAtomCueSheet
        {
            name = name,
            acbFile = acbFile,
            awbFile = awbFile,
            acb = new CriAtomExAcb(acbFile, awbFile),
        };
        mSheets[name] = sheet;
        return sheet;
    }

    public static CriAtomCueSheet GetCueSheet(string name)
    {
        CriAtomCueSheet sheet;
        return name != null && mSheets.TryGetValue(name, out sheet) ? sheet : null;
    }

    public static void RemoveCueSheet(string name)
    {
        CriAtomCueSheet sheet = GetCueSheet(name);
        if (sheet == null) return;
        if (sheet.acb != null) sheet.acb.Dispose();
        mSheets.Remove(name);
    }

    /// <summary>
    /// The ACB of the cue sheet of that name, or null.
    /// </summary>
    public static CriAtomExAcb GetAcb(string cueSheetName)
    {
        CriAtomCueSheet sheet = GetCueSheet(cueSheetName);
        return sheet != null ? sheet.acb : null;
    }

    public static void AttachDspBusSetting(string settingName)
    {
        dspBusSetting = settingName;
    }

    public static void SetBusAnalyzer(bool sw)
    {
        busAnalyzerEnabled = sw;
    }

    /// <summary>
    /// The levels of a bus: all zero, as nothing plays.
    /// </summary>
    public static CriAtomExAsr.BusAnalyzerInfo GetBusAnalyzerInfo(string busName)
    {
        return new CriAtomExAsr.BusAnalyzerInfo();
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        CriAtomExCategory.SetVolume(name, volume);
    }
}
