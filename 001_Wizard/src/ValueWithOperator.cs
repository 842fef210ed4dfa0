/// <summary>
/// Pairs a value string with an operator string, both fixed at construction.
/// </summary>
public class ValueWithOperator
{
    public ValueWithOperator (string value, string op)
    {
        Value = value;
        Operator = op;
    }

    public string Value { get; private set; }
    public string Operator { get; private set; }
}
