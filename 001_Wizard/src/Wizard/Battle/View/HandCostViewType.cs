/*
 * Two cost display modes: Simple is 0 and FixedUse is 1.
 */
namespace Wizard.Battle.View
{
    public enum HandCostViewType
    {
        Simple,
        FixedUse,
    }
}
