/// <summary>
/// Cost modifier that adds a fixed amount to the incoming cost, so cost 3 with m_Cost 2 gives 5;
/// Clone copies that amount.
/// </summary>
public class CostAddModifier : ICardCostModifier
{
    /// <summary>
    /// 加算値
    /// </summary>
    public int m_Cost { get; private set; }

    public CostAddModifier(int cost)
    {
        m_Cost = cost;
    }

    public bool IsClearBeforeModifier
    {
        get { return false; }
    }

    public int CalcCost(int cost)
    {
        return cost + m_Cost;
    }

    public ICardCostModifier Clone()
    {
        return new CostAddModifier(m_Cost);
    }
}
