/// <summary>
/// One change of the evolve points a card's evolve uses. IsClearBeforeModifier: the changes made before it no longer count.
/// </summary>
public interface ICardEpModifier
{
	bool IsClearBeforeModifier { get; }
	int CalcEp(int baseEp);

}
