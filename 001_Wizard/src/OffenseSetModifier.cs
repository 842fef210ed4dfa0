/// <summary>
/// Replaces current and max offense with the stored value whatever the input, and reports
/// IsClearBeforeModifier as true.
/// </summary>
public class OffenseSetModifier : ICardOffenseModifier
{
    readonly int m_offense;

    public OffenseSetModifier(int offense)
    {
        m_offense = offense;
    }

    public bool IsClearBeforeModifier
    {
        get { return true; }
    }

    public int CalcOffense(int offense)
    {
        return m_offense;
    }

    public int CalcMaxOffense(int baseOffense)
    {
        return m_offense;
    }
}
