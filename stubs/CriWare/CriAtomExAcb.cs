// Stand-in for CriWare's CriAtomExAcb: a loaded cue sheet file (ACB, with its AWB of waves). No file
// is read, so it holds no cue information.
public class CriAtomExAcb
{
    private readonly string acbPath;
    private readonly string awbPath;
    private bool isDisposed;

    public CriAtomExAcb(string acbPath, string awbPath)
    {
        this.acbPath = acbPath;
        this.awbPath = awbPath;
    }

    /// <summary>
    /// What the sheet says of the cue; false as no sheet file is read.
    /// </summary>
    public bool GetCueInfo(int cueId, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo();
        return false;
    }

    public void Dispose()
    {
        isDisposed = true;
    }
}
