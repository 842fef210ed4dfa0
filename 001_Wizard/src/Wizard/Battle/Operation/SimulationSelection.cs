/*
 * Three selection modes with values in declaration order: Random 0, All 1, None 2.
 */
namespace Wizard.Battle.Operation
{
    public enum SimulationSelection
    {
        Random,
        All,
        None
    }
}
