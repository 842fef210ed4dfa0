/*
 * The plain login bonus. It builds through the shared base setup and has no period display, so its
 * ShowPeriod only waits one frame.
 */
using UnityEngine;

using System.Collections;

namespace Wizard.UI.LoginBonus
{
    public class Normal : Base
    {
        //------------------------------
        //! @brief  表示に必要なデータを構築する
        //------------------------------
        public override void Build(LoginBonusUI mainScript, IBaseData data)
        {
            BuildCommon(mainScript, data);
        }

        //------------------------------
        //! @brief  期間表示
        //------------------------------
        protected override IEnumerator ShowPeriod()
        {
            yield return null;
        }

    }
}
