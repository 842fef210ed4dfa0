// Stand-in for CriWare's CriAtomCueSheet: a cue sheet added by name, with its files and its ACB.
public class CriAtomCueSheet
{
    public string name;
    public string acbFile;
    public string awbFile;
    public CriAtomExAcb acb;
}
