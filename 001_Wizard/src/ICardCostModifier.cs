/// <summary>
/// One change of the cost of a card. IsClearBeforeModifier: the changes made before it no longer count.
/// </summary>
public interface ICardCostModifier
{
	bool IsClearBeforeModifier { get; }
	int CalcCost(int cost);
	ICardCostModifier Clone();
}
