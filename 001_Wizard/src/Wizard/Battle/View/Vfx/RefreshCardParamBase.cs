/*
 * Base for objects that write a new number into a card label. The label is fetched through
 * _funcGetLabel each time it is needed, and _newParam can be replaced with SetNewParam before
 * Exec. Subclasses define Exec and InitAnim.
 */
using Cute;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>特化前のRefreshCardVfx</summary>
    public abstract class RefreshCardParamBase
    {
        public delegate UILabel FuncGetLabel();

        protected readonly FuncGetLabel _funcGetLabel;
        protected int _newParam;

        public RefreshCardParamBase(FuncGetLabel funcGetLabel, int newParam)
        {
            this._funcGetLabel = funcGetLabel;
            _newParam = newParam;
        }

        public abstract void Exec();

        public abstract void InitAnim();

        public void SetNewParam(int newParam)
        {
            _newParam = newParam;
        }

        public int GetNewParam()
        {
            return _newParam;
        }
    }
}
