/*
 * Returns the integer it was constructed with each time Filtering is called.
 */
using Wizard.Battle;

public class SkillOrFilter : ISkillOrFilter
{
    private int _or;
    public SkillOrFilter(int or)
    {
        _or = or;
    }

    public int Filtering()
    {
        return _or;
    }
}
