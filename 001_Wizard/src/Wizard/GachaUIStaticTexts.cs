/*
 * Sets the fixed label texts of the gacha screen once, when the component starts. Each label gets
 * a system text looked up by key: the button captions, the shared "use" caption of the three
 * purchase options, and the titles and held-amount captions of the ticket, rupy and crystal
 * headers. Labels are not refreshed after Start.
 */
using UnityEngine;

namespace Wizard
{
    // ガチャ画面のUIText
    public class GachaUIStaticTexts : MonoBehaviour
    {
        [SerializeField]// スポット消費数ラベル
        UILabel m_LabelTicketBuy;
        [SerializeField]// スポット消費数ラベル
        UILabel m_LabelRupyBuy;
        [SerializeField]// スポット消費数ラベル
        UILabel m_LabelCrystalBuy;
        [SerializeField]// 利用上記ボタン
        UILabel m_LabelGachaRateBtn;
        [SerializeField]// 無料でひくボタン
        UILabel m_LabelDailyBtn;
        [SerializeField]// 無料でひくボタンコスト
        UILabel m_LabelDailyBtnCost;
        [SerializeField]// オートボタン
        UILabel m_LabelAutoBtn;
        [SerializeField]// OKボタン
        UILabel m_LabelOkBtn;
        [SerializeField]// 連続入手 スキップボタン
        UILabel m_LabelSkipBtn;

        // ガチャ選択のヘッダー
        [SerializeField]
        UILabel m_LabelHeadTitleTicket;
        [SerializeField]
        UILabel m_LabelHeadTitleRupy;
        [SerializeField]
        UILabel m_LabelHeadTitleCrystal;
        [SerializeField]
        UILabel m_LabelHeadHaveTicket;
        [SerializeField]
        UILabel m_LabelHeadHaveRupy;
        [SerializeField]
        UILabel m_LabelHeadHaveCrystal;

        void Start()
        {
            SystemText systemText = Data.SystemText;
            // Every serialized label must be assigned, because each one is written without a null
            // check.
            m_LabelGachaRateBtn.text = systemText.Get("Shop_0004");
            m_LabelDailyBtn.text = systemText.Get("Shop_0049");
            m_LabelDailyBtnCost.text = systemText.Get("Shop_0061");
            m_LabelAutoBtn.text = systemText.Get("Shop_0024");
            m_LabelOkBtn.text = systemText.Get("Common_0004");
            m_LabelSkipBtn.text = systemText.Get("Scenario_0003");

            string uesText = systemText.Get("Shop_0095");   // 消費
            // All three purchase options show the same text.
            m_LabelTicketBuy.text = uesText;
            m_LabelRupyBuy.text = uesText;
            m_LabelCrystalBuy.text = uesText;

            // ガチャ選択のヘッダー
            m_LabelHeadTitleTicket.text = systemText.Get("Shop_0096"); // 所持
            m_LabelHeadTitleRupy.text = systemText.Get("Shop_0097");   // 所持
            m_LabelHeadTitleCrystal.text = systemText.Get("Shop_0098");// 所持

            // Each held-amount label reads its own key, so the crystal-before-rupy order of these
            // assignments has no effect.
            m_LabelHeadHaveTicket.text = systemText.Get("Shop_0063");
            m_LabelHeadHaveCrystal.text = systemText.Get("Shop_0064");
            m_LabelHeadHaveRupy.text = systemText.Get("Shop_0065");
        }
    }
}
