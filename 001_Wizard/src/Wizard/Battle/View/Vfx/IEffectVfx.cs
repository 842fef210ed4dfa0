/*
 * Effect lifecycle: an update step, an end flag, a removal check and explicit destruction.
 */
namespace Wizard.Battle.View.Vfx
{
    public interface IEffectVfx
    {
        bool IsEffectEnd { get; }

        void RemoveCheck();

        void DestroyEffect();

        void UpdateEffect();
    }
}
