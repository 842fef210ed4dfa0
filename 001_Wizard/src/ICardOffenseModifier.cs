/// <summary>
/// One change of the attack of a card. IsClearBeforeModifier: the changes made before it no longer count.
/// </summary>
public interface ICardOffenseModifier
{
	bool IsClearBeforeModifier { get; }
	int CalcOffense(int offense);
	int CalcMaxOffense(int baseOffense);
}
