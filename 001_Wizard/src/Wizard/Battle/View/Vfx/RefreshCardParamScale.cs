/*
 * Writes a new value into a label. When the value changes or an update is forced, it pops the
 * label to 1.43 times its cached default scale and back over 0.2 seconds. Exec checks for the
 * change before the base class overwrites the text, and nothing scales during recovery.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>差し替え時にスケールYOYOする</summary>
    public class RefreshCardParamScale : RefreshCardParamSimple
    {
        private const float SCALEUP_TIME = 0.1f;
        private const float SCALEDOWN_TIME = 0.1f;
        private const float SCALE = 1.43f;

        private readonly bool _isUpdateForce;

        public RefreshCardParamScale(FuncGetLabel funcGetLabel, int newParam, bool isUpdateForce)
            :base(funcGetLabel, newParam)
        {
            _isUpdateForce = isUpdateForce;
        }

        public override void Exec()
        {
            if (_funcGetLabel() == null)
            {
                return;
            }

            UpdateScale();

            // Must come after UpdateScale: once the text is written, IsNeedScale would see no
            // change.
            base.Exec();
        }

        private void UpdateScale()
        {
            UILabel uiLabel = _funcGetLabel();
            if (IsNeedScale(uiLabel))
            {
                // Stopping first and scaling from the cached default keeps rapid updates from
                // stacking or growing the label.
                iTween.Stop(uiLabel.gameObject);
                UnityEngine.Vector3 defaultScaleCache = NGUITools.AddMissingComponent<LabelScaleCache>(uiLabel.gameObject).ScaleDefault;
                iTween.ScaleTo(uiLabel.gameObject,
                    iTween.Hash("scale", defaultScaleCache * SCALE, "time", SCALEUP_TIME, "islocal", true,
                        "easetype", iTween.EaseType.easeOutQuad));
                // Delayed by SCALEUP_TIME so the scale-down starts when the scale-up ends.
                iTween.ScaleTo(uiLabel.gameObject,
                    iTween.Hash("scale", defaultScaleCache, "time", SCALEDOWN_TIME, "islocal", true,
                        "easetype", iTween.EaseType.easeInQuad, "delay", SCALEUP_TIME));
            }
        }

        private bool IsNeedScale(UILabel label)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return false;
            }

            if (null == label)
            {
                return false;
            }

            if (_isUpdateForce)
            {
                return true;
            }

            if (label.text != _newParam.ToString())
            {
                return true;
            }

            return false;
        }

        public override void InitAnim()
        {
            UILabel uiLabel = _funcGetLabel();
            // Cancels any running pop and snaps the label back to its cached default scale.
            iTween.Stop(uiLabel.gameObject);
            uiLabel.transform.localScale =
                NGUITools.AddMissingComponent<LabelScaleCache>(uiLabel.gameObject).ScaleDefault;
        }
    }
}
