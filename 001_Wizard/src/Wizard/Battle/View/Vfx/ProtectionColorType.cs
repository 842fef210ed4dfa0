/*
 * Four protection colour choices, valued 0 to 3, passed to CreateProtectionStart.
 */
namespace Wizard.Battle.View.Vfx
{
    public enum ProtectionColorType
    {
        DamageCut,
        Indestructible,
        MultiInvalid,
        DamageReflection
    }
}
