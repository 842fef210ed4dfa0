/// <summary>
/// EP modifier that adds a fixed amount to the base EP, so base 2 with 1 gives 3.
/// </summary>
public class EpAddModifier : ICardEpModifier
{
    readonly int m_ep;

    public EpAddModifier(int ep)
    {
        m_ep = ep;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public int CalcEp(int baseEp)
    {
        return baseEp + m_ep;
    }
}
