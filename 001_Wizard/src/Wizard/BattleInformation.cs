/*
 * Holds one CSV row's condition, value and description, ignoring column 0.
 */
namespace Wizard
{
public class BattleInformation :Master.ReadFromCsv
{
	public string _condition;
	public string _value;
	public string _desc;

	public BattleInformation()
	{
	}

	public void ReadCsvColumns(string[] columns)
	{
		_condition = columns[1];
		_value = columns[2];
		_desc = columns[3];
	}
}
}
