/// <summary>
/// Adds one fixed amount to both current and max life: life 3, max 5 plus 2 gives life 5, max 7.
/// </summary>
public class LifeAddModifier : ICardLifeModifier
{
    readonly int m_life;

    public LifeAddModifier(int life)
    {
        m_life = life;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }


    public int CalcLife(int baseLife, int baseMaxLife)
    {
        return baseLife + m_life;
    }

    public int CalcMaxLife(int baseMaxLife)
    {
        return baseMaxLife + m_life;
    }
}
