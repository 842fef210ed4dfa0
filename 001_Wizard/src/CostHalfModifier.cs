/// <summary>
/// Abstract halving cost modifier: IsClearBeforeModifier is false, and subclasses supply CalcCost
/// and Clone.
/// </summary>
public abstract class CostHalfModifier : ICardCostModifier
{
    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public abstract int CalcCost(int cost);
    public abstract ICardCostModifier Clone();
}
