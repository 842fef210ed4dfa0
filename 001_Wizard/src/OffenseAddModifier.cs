/// <summary>
/// Adds one fixed amount to both current and max offense: offense 2 with 3 gives 5;
/// IsClearBeforeModifier is false.
/// </summary>
public class OffenseAddModifier : ICardOffenseModifier
{
    readonly int m_offense;

    public OffenseAddModifier(int offense)
    {
        m_offense = offense;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public int CalcOffense(int offense)
    {
        return offense + m_offense;
    }

    public int CalcMaxOffense(int baseOffense)
    {
        return baseOffense + m_offense;
    }
}
