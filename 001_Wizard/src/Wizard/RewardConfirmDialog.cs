/*
 * Builds the body of the exchange confirm dialog for an entry that has rewards.
 * CreateRewardConfirmDialog clones a RewardBase template under the reward root, layers it with the
 * given depth and sorting order, and adds every reward. SetText fills the three message labels.
 */
using UnityEngine;

namespace Wizard
{
    public class RewardConfirmDialog : MonoBehaviour
    {
        [SerializeField]
        UILabel _rewardConfirmLabelMainFirst;
        [SerializeField]
        UILabel _rewardConfirmLabelMainSecond;
        [SerializeField]
        UILabel _rewardConfirmLabelSub;
        [SerializeField]
        GameObject _rewardDialogRoot;
        [SerializeField]
        RewardBase _rewardDialog;

        /// <summary>
        /// ガチャポイント交換の提示用ダイアログの作成
        /// </summary>
        public void CreateRewardConfirmDialog(GachaPointExchangeInfo gachaPointExchangeInfo, int dialogInnerDepth, int dialogInnerSortingOrder)
        {
            // The serialized RewardBase is used only as a template. A copy is added under
            // _rewardDialogRoot.
            var rewardDialog = NGUITools.AddChild(_rewardDialogRoot, _rewardDialog.gameObject).GetComponent<RewardBase>();
            // The copy's panel is given the caller's depth and sorting order, so it draws above
            // the host dialog.
            rewardDialog.gameObject.GetComponent<UIPanel>().depth = dialogInnerDepth;
            rewardDialog.gameObject.GetComponent<UIPanel>().sortingOrder = dialogInnerSortingOrder;

            rewardDialog.SetActiveRewardLabel(false);
            // Rewards are added in list order, and EndCreate is called only after all of them are
            // in.
            for (int i = 0; i < gachaPointExchangeInfo.RewardList.Count; i++)
            {
                rewardDialog.AddReward(gachaPointExchangeInfo.RewardList[i]);
            }
            rewardDialog.EndCreate();
        }

        public void SetText(string mainTextFirst, string mainTextSecond, string subText)
        {
            // The labels take, in order, the exchange text, the card confirmation text and the
            // reward note.
            _rewardConfirmLabelMainFirst.text = mainTextFirst;
            _rewardConfirmLabelMainSecond.text = mainTextSecond;
            _rewardConfirmLabelSub.text = subText;
        }
    }
}
