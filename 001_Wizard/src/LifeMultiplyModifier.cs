/// <summary>
/// Multiplies current and max life by one integer factor: life 2, max 4 times 2 gives 4 and 8, and
/// factor 0 zeroes both.
/// </summary>
public class LifeMultiplyModifier : ICardLifeModifier
{
    readonly int _multipli;

    public LifeMultiplyModifier(int multipli)
    {
        _multipli = multipli;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public int CalcLife(int baseLife, int baseMaxLife)
    {
        return baseLife * _multipli;
    }

    public int CalcMaxLife(int baseMaxLife)
    {
        return baseMaxLife * _multipli;
    }
}
