/*
 * Pairs a vfx with one or two extra values so a method can return both. The properties are set
 * only in the constructor, and the single-value form defaults Value to default(T).
 */
namespace Wizard.Battle.View.Vfx
{
    public class VfxWith<T>
    {
        public VfxWith(VfxBase vfx, T value = default)
        {
            Vfx = vfx;
            Value = value;
        }

        public VfxBase Vfx { get; private set; }
        public T Value { get; private set; }
    }

    public class VfxWith<T1, T2>
    {
        public VfxWith(VfxBase vfx, T1 value_1, T2 value_2)
        {
            Vfx = vfx;
            Value_1 = value_1;
            Value_2 = value_2;
        }

        public VfxBase Vfx { get; private set; }
        public T1 Value_1 { get; private set; }
        public T2 Value_2 { get; private set; }
    }

}
