/*
 * Sets how one lottery treasure box looks from the state of its reward data, overriding four
 * update hooks of the base class plus its greying method. Each hook switches on
 * _lotteryRewardData.state. One hook toggles the info label and one picks the status text. One
 * chooses between the reward image and the closed treasure sprite, and one decides whether the box
 * is greyed. Greying always goes through UIManager on _parentTreasureObj rather than on single
 * widgets.
 */
using UnityEngine;
using static Wizard.Data;
using Cute;

namespace Wizard.Lottery
{
    public class LotteryWChanceTreasureBox : LotteryTreasureBox
    {
        /// <summary>
        /// This object is what SetNonActiveColor passes to UIManager.SetObjectToGrey.
        /// </summary>
        [SerializeField]
        private GameObject _parentTreasureObj;

        /// <summary>
        /// The info label shows only while the box is Unapplied. Every other state, unlisted ones
        /// included, hides it.
        /// </summary>
        protected override void UpdateInfoLabel()
        {
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:

                    _labelInfoText.gameObject.SetActive(true);
                    break;
                default:

                    _labelInfoText.gameObject.SetActive(false);
                    break;
            }
        }

        protected override void UpdateStatusText()
        {
            // Unapplied, NotReceived and unlisted states leave the status blank. Applied,
            // WaitResult, Received and NotAchieved each get their own system text.
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:

                    _labelStatus.text = string.Empty;
                    break;
                case LotteryRewardData.eLotteryRewardState.Applied:

                    _labelStatus.text = Data.SystemText.Get("Mission_0053");
                    break;
                case LotteryRewardData.eLotteryRewardState.WaitResult:

                    _labelStatus.text = Data.SystemText.Get("Mission_0052");
                    break;
                case LotteryRewardData.eLotteryRewardState.NotReceived:

                    _labelStatus.text = string.Empty;
                    break;
                case LotteryRewardData.eLotteryRewardState.Received:

                    _labelStatus.text = Data.SystemText.Get("Mission_0054");
                    break;
                case LotteryRewardData.eLotteryRewardState.NotAchieved:

                    _labelStatus.text = Data.SystemText.Get("Mission_0059");
                    break;
                default:

                    _labelStatus.text = string.Empty;
                    break;
            }
        }

        protected override void UpdateRewardImage()
        {
            var texturePath = string.Empty;
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Received:
                    {
                        // A special win shows the fixed lottery thumbnail from the Lottery path
                        // and hides the count label.
                        if (_lotteryRewardData.IsSpecial)
                        {
                            var textureName = "thumbnail_lottery";
                            texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureName, Cute.ResourcesManager.AssetLoadPathType.Lottery);
                            _labelRewardNum.gameObject.SetActive(false);

                        }
                        else
                        {
                            // A normal win shows only the first entry of NormalGotRewardList. For
                            // example, a first entry with RewardGotNum 3 shows its item texture
                            // and the label "3". If the list is empty, texturePath stays empty and
                            // is still passed to SetTextureRewardImage.
                            if (_lotteryRewardData.NormalGotRewardList.Count > 0)
                            {
                                var textureName = _lotteryRewardData.NormalGotRewardList[0].TextureName;
                                texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(textureName, Cute.ResourcesManager.AssetLoadPathType.Item);
                                _labelRewardNum.gameObject.SetActive(true);
                                _labelRewardNum.text = _lotteryRewardData.NormalGotRewardList[0].RewardGotNum.ToString();
                            }
                        }
                        SetTextureRewardImage(texturePath);

                        // Once the reward is received, the touch prompt is hidden.
                        _labelTreasureTouch.gameObject.SetActive(false);

                    }
                    break;
                default:

                    // In every state other than Received, the reward image and count are hidden
                    // and the closed treasure sprite is shown instead.
                    _textureRewardImage.gameObject.SetActive(false);
                    _labelRewardNum.gameObject.SetActive(false);
                    _spriteTreasureImage.gameObject.SetActive(true);

                    // Only NotReceived shows the touch prompt, with its text taken from
                    // GetTouchText.
                    if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
                    {
                        _labelTreasureTouch.gameObject.SetActive(true);
                        _labelTreasureTouch.text = GetTouchText();
                    }
                    else
                    {
                        _labelTreasureTouch.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        protected override void UpdateNonActiveColor()
        {
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Received:

                    // A received special reward stays in full color, while a received normal
                    // reward is greyed.
                    if( _lotteryRewardData.IsSpecial )
                    {
                        SetNonActiveColor( false );
                    }
                    else
                    {
                        SetNonActiveColor( true );
                    }
                    
                    break;
                // Applied, NotAchieved and WaitResult are always greyed, and Unapplied and
                // NotReceived never are. Unlisted states leave the current grey setting unchanged.
                case LotteryRewardData.eLotteryRewardState.Applied:
                case LotteryRewardData.eLotteryRewardState.NotAchieved:
                case LotteryRewardData.eLotteryRewardState.WaitResult:

                    SetNonActiveColor( true );
                    break;
                case LotteryRewardData.eLotteryRewardState.Unapplied:
                case LotteryRewardData.eLotteryRewardState.NotReceived:

                    SetNonActiveColor( false );
                    break;
                default:

                    _labelStatus.text = string.Empty;
                    break;
            }

        }

        /// <summary>
        /// Greys or restores the whole parent treasure object in one call, with isNonActive true
        /// meaning grey.
        /// </summary>
        protected override void SetNonActiveColor(bool isNonActive)
        {
            UIManager.SetObjectToGrey( _parentTreasureObj, isNonActive);
        }
    }
}
