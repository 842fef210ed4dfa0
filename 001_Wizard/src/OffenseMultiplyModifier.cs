/// <summary>
/// Multiplies current and max offense by an integer factor: 3 times 2 gives 6, and factor 0 gives
/// 0.
/// </summary>
public class OffenseMultiplyModifier : ICardOffenseModifier
{
    readonly int _multipli;

    public OffenseMultiplyModifier(int multipli)
    {
        _multipli = multipli;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public int CalcOffense(int offense)
    {
        return offense * _multipli;
    }

    public int CalcMaxOffense(int baseOffense)
    {
        return baseOffense * _multipli;
    }
}
