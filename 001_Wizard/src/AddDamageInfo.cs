/// <summary>
/// Holds an extra damage amount and a damage type string, both fixed at construction and exposed
/// read-only.
/// </summary>
public class AddDamageInfo
{
	int _addDamage;
	string _damageType;

	public AddDamageInfo(int addDamage, string damageType)
	{
		this._addDamage = addDamage;
		this._damageType = damageType;
	}

	public int AddDamage
	{
		get { return this._addDamage; }
	}

	public string DamageType
	{
		get { return this._damageType; }
	}
}
