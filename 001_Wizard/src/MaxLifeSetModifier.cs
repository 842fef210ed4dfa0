/// <summary>
/// Sets max life to the stored value and caps current life there: 6 with cap 4 gives 4.
/// </summary>
public class MaxLifeSetModifier : LifeSetModifier
{
    public MaxLifeSetModifier(int life)
        : base(life)
    { }

    public override bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public override int CalcLife(int baseLife, int baseMaxLife)
    {
        if (baseLife > m_life)
            return m_life;
        return baseLife;
    }
}
