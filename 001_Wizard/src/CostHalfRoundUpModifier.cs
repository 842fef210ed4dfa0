/// <summary>
/// Halves cost, rounding up through float division: 5 becomes 3, 4 becomes 2.
/// </summary>
public class CostHalfRoundUpModifier : CostHalfModifier
{
    public override int CalcCost(int cost)
    {
        return (int)System.Math.Ceiling(cost / 2f);
    }

    public override ICardCostModifier Clone()
    {
        return new CostHalfRoundUpModifier();
    }
}
