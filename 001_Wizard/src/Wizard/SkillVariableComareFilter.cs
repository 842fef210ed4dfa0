namespace Wizard
{
    /// <summary>
    /// One comparison of a condition text, "{me.inplay.unit.count}&gt;=2": both sides are evaluated with
    /// the skill's variables and compared with the operator.
    /// </summary>
    public class SkillVariableComareFilter
    {
        public SkillVariableComareFilter(string condition)
        {
            var info = SkillFilterCreator.ParseContent(condition.Trim());
            Lhs = info.Key;
            Compare = info.Operator;
            Rhs = info.Value;
        }

        public string Lhs { get; private set; }
        public string Compare { get; private set; }
        public string Rhs { get; private set; }

        public bool Filtering(SkillOptionValue optionValue)
        {
            int lhs = SkillOptionValue.ParseInt(Lhs, optionValue);
            int rhs = SkillOptionValue.ParseInt(Rhs, optionValue);
            return SkillCompareFuncCreator.Create(Compare)(lhs, rhs);
        }
    }
}
