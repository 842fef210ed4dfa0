/*
 * Fills a special reward's dialog content with the reward's description. Its button plays a click
 * sound and opens the reward's LotteryUrl when the reward is special. Init must run before the
 * button is clicked.
 */
using UnityEngine;
 
namespace Wizard.Lottery
{
    public class LotterySpecialRewardDialog : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelDescription;

        private LotteryRewardData _lotteryRewardData;

        public void Init(LotteryRewardData lotteryRewardData)
        {
            _lotteryRewardData = lotteryRewardData;
            _labelDescription.text = _lotteryRewardData.Description;
        }

        public void OnClickSpecialRewardSiteBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            if (_lotteryRewardData.IsSpecial)
            {
                UIManager.GetInstance().OpenUrl(_lotteryRewardData.LotteryUrl);
            }
        }
    }
}
