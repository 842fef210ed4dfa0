/// <summary>
/// Sets current and max life to the stored value regardless of input and reports
/// IsClearBeforeModifier true; CalcLife is virtual.
/// </summary>
public class LifeSetModifier : ICardLifeModifier
{
    protected readonly int m_life;

    public LifeSetModifier(int life)
    {
        m_life = life;
    }

    public virtual bool IsClearBeforeModifier
    {
        get { return true; }
    }

    public virtual int CalcLife(int baseLife, int baseMaxLife)
    {
        return m_life;
    }

    public int CalcMaxLife(int baseMaxLife)
    {
        return m_life;
    }
}
