/*
 * Writes the new value into the label as text and nothing else; a missing label is skipped, and
 * InitAnim has no animation to reset.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>単純な差し替えのみのRefreshCardParam</summary>
    public class RefreshCardParamSimple : RefreshCardParamBase
    {
        public RefreshCardParamSimple(FuncGetLabel funcGetLabel, int newParam) : base(funcGetLabel, newParam)
        {
        }

        public override void Exec()
        {
            if (_funcGetLabel() == null)
            {
                return;
            }

            _funcGetLabel().text = _newParam.ToString();
        }

        public override void InitAnim()
        {
        }
    }
}
