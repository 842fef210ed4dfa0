/// <summary>
/// Replaces EP with the stored value whatever the base, and reports IsClearBeforeModifier as true.
/// </summary>
public class EpSetModifier : ICardEpModifier
{
    readonly int m_ep;

    public EpSetModifier(int ep)
    {
        m_ep = ep;
    }

    public bool IsClearBeforeModifier
    {
        get { return true; }
    }

    public int CalcEp(int baseEp)
    {
        return m_ep;
    }
}
