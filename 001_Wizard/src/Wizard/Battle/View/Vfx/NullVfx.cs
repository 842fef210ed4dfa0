/*
 * A shared do-nothing vfx: GetInstance creates one instance on its first call and returns that
 * instance afterwards. The instance reports itself already ended and empty, so VfxWithLoading
 * skips it as a loader.
 */
namespace Wizard.Battle.View.Vfx
{
    public class NullVfx : VfxBase
    {
        static NullVfx _instance;
        protected NullVfx()
        {
        }
        public static NullVfx GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NullVfx();
            }
            return _instance;
        }

        public override bool IsEnd { get { return true; } }

        public override bool IsVfxNonEmpty()
        {
            return false;
        }
    }
}
