/// <summary>
/// One change of the life of a card. IsClearBeforeModifier: the changes made before it no longer count.
/// </summary>
public interface ICardLifeModifier
{
	bool IsClearBeforeModifier { get; }
	int CalcLife(int baseLife, int baseMaxLife);
	int CalcMaxLife(int baseMaxLife);
}
