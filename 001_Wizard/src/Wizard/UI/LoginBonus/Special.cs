/*
 * The limited-time login bonus. Besides the shared setup, it writes the localised period text,
 * hides the period sprite until ShowPeriod drops it in, and chooses a one-row or two-row backing
 * panel from the grid row count. ShowPeriod gives the period sprite the same fall-and-settle
 * bounce as the title, using the TIME_0 and TIME_1 values from Base.
 */
using UnityEngine;

using System.Collections;

namespace Wizard.UI.LoginBonus
{
    public class Special : Base
    {
        [SerializeField] private UILabel        _label_period;
        [SerializeField] private UISprite       _sprite_period;
        [SerializeField] private UISprite       _1RowPanelSprite;
        [SerializeField] private UISprite       _2RowPanelSprite;


        //------------------------------
        //! @brief  表示に必要なデータを構築する
        //------------------------------
        public override void Build(LoginBonusUI mainScript, IBaseData data)
        {
            BuildCommon(mainScript, data);
            _label_period.text = Data.SystemText.Get("LoginBonus_0003", new string[]{ConvertTime.ToLocal(data.StartDate, data.EndDate, ConvertTime.FORMAT.TIME_DATE_LONG)});

            // Starts transparent; ShowPeriod fades it to full alpha.
            _sprite_period.alpha = 0.0f;

            // Exactly one row shows the one-row panel. Zero rows, or two or more, show the two-row
            // panel.
            var is1Row = (_gridRowList.Count == 1) ? true : false;
            _1RowPanelSprite.gameObject.SetActive(!is1Row ? false : true);
            _2RowPanelSprite.gameObject.SetActive(is1Row ? false : true);
        }

        //------------------------------
        //! @brief  期間表示
        //------------------------------
        protected override IEnumerator ShowPeriod()
        {
            Vector3 pos = _sprite_period.transform.localPosition;
            // Drops from 100 units above to 10 above while fading in over TIME_0, then settles
            // onto its rest position over TIME_1.
            _sprite_period.transform.localPosition = pos + Vector3.up * 100.0f;
            TweenAlpha.Begin(_sprite_period.gameObject, TIME_0, 1.0f);
            iTween.MoveTo(_sprite_period.gameObject, iTween.Hash("y", pos.y + 10.0f, "time", TIME_0, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

            yield return new WaitForSeconds(TIME_0);

            _sprite_period.transform.localPosition = pos + Vector3.up * 10.0f;
            iTween.MoveTo(_sprite_period.gameObject, iTween.Hash("y", pos.y, "time", TIME_1, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }
    }
}
