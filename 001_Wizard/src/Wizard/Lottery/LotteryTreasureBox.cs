/*
 * Displays one lottery reward slot. SetData sets the info text and click handler. UpdateData,
 * which LotteryPage also calls after a successful receive, redraws the info label, status text,
 * image and dimming from the reward's state. Textures are loaded synchronously through
 * ResourcesManager.LoadObject, so the caller must have preloaded them. The per-part update methods
 * are protected virtual, so a subclass can change how each state is drawn.
 */
using System;
using UnityEngine;
using Cute;
 
namespace Wizard.Lottery
{
    public class LotteryTreasureBox : MonoBehaviour
    {
        /// <summary>
        /// Tints for dimmed slots: 65 of 255 per channel for the reward image and 100 of 255 for
        /// the count text.
        /// </summary>
        private static readonly Color COLOR_NON_ACTIVE_REWARD_IMAGE = new Color32(65, 65, 65 ,255);
        private static readonly Color COLOR_NON_ACTIVE_NUM_TEXT = new Color32(100, 100, 100 ,255);

        [SerializeField]
        protected UILabel _labelInfoText;
        [SerializeField]
        protected UILabel _labelStatus;
        [SerializeField]
        protected UILabel _labelRewardNum;
        [SerializeField]
        protected UITexture _textureRewardImage;
        [SerializeField]
        protected UISprite _spriteTreasureImage;
        [SerializeField]
        protected UILabel _labelTreasureTouch;

        /// <summary>
        /// Set only through UpdateData. Every update method reads it, so SetData or UpdateData must
        /// run before any of them.
        /// </summary>
        protected LotteryRewardData _lotteryRewardData;

        public LotteryRewardData LotteryRewardData
        {
            get { return _lotteryRewardData; }
        }

        public void SetData(LotteryRewardData rewardData, string infoText, Action onClickEvent = null)
        {
            _labelInfoText.text = infoText;
            UIEventListener.Get(gameObject).onClick = null;
            // The click handler is replaced on each call and forwards to onClickEvent through
            // Call.
            UIEventListener.Get(gameObject).onClick = delegate(GameObject obj)
            {
                onClickEvent.Call();
            };

            UpdateData(rewardData);
        }

        /// <summary>
        /// Redraws everything from the new data in a fixed order. UpdateRewardImage decides whether
        /// the texture or the treasure sprite is active, and UpdateNonActiveColor then tints the
        /// parts.
        /// </summary>
        public void UpdateData(LotteryRewardData rewardData)
        {
            _lotteryRewardData = rewardData;

            UpdateInfoLabel();
            UpdateStatusText();
            UpdateRewardImage();
            UpdateNonActiveColor();
        }

        /// <summary>
        /// The info text is hidden while the reward waits to be opened and shown in every other
        /// state.
        /// </summary>
        protected virtual void UpdateInfoLabel()
        {
            // 未受け取りの時は必ず非表示
            if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
            {
                _labelInfoText.gameObject.SetActive(false);
            }
            else
            {
                _labelInfoText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// NotReceived slots and special Received slots show no status. Received normal rewards,
        /// Unapplied, Applied and WaitResult each get their own text key, and any other state
        /// clears the text.
        /// </summary>
        protected virtual void UpdateStatusText()
        {
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:
                    _labelStatus.text = Data.SystemText.Get("Mission_0051");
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
                    if (_lotteryRewardData.IsSpecial)
                    {
                        _labelStatus.text = string.Empty;
                    }
                    else
                    {
                        _labelStatus.text = Data.SystemText.Get("Mission_0054");
                    }
                    break;
                default:
                    _labelStatus.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// NotReceived hides the reward image and count and shows the treasure sprite with the
        /// touch text. Received shows the fixed received-box texture for special rewards, or the
        /// first normal reward's item texture with its count. All other states show the blank
        /// texture without a count.
        /// </summary>
        protected virtual void UpdateRewardImage()
        {
            string imagePath = string.Empty;

            // 未受取の場合
            if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
            {
                _labelRewardNum.gameObject.SetActive(false);
                _textureRewardImage.gameObject.SetActive(false);

                _spriteTreasureImage.gameObject.SetActive(true);
                _labelTreasureTouch.text = GetTouchText();
            }
            else if (_lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received)
            {
                if (_lotteryRewardData.IsSpecial)
                {
                    var rewardImageName = LotteryPage.TEXTURE_NAME_RECEIVED_LOTTERY_BOX;
                    imagePath = Toolbox.ResourcesManager.GetAssetTypePath(rewardImageName, ResourcesManager.AssetLoadPathType.Lottery, true);

                    _labelRewardNum.gameObject.SetActive(false);
                }
                else
                {
                    // With no normal rewards, the count label is left as it was.
                    if (_lotteryRewardData.NormalGotRewardList.Count > 0)
                    {
                        var rewardImageName = _lotteryRewardData.NormalGotRewardList[0].TextureName;
                        imagePath = Toolbox.ResourcesManager.GetAssetTypePath(rewardImageName, ResourcesManager.AssetLoadPathType.Item, true);

                        _labelRewardNum.gameObject.SetActive(true);
                        // Only the first reward's count is shown, matching the single texture
                        // LotteryPage preloads for each box.
                        _labelRewardNum.text = _lotteryRewardData.NormalGotRewardList[0].RewardGotNum.ToString();
                    }
                }

                SetTextureRewardImage(imagePath);

            }
            else
            {
                var rewardImageName = LotteryPage.TEXTURE_NAME_BLANK;
                imagePath = Toolbox.ResourcesManager.GetAssetTypePath(rewardImageName, ResourcesManager.AssetLoadPathType.Lottery, true);
                _labelRewardNum.gameObject.SetActive(false);

                SetTextureRewardImage(imagePath);
            }

        }

        protected string GetTouchText()
        {
            string txt = string.Empty;
            txt = Data.SystemText.Get("Common_0146");
            return txt;
        }

        /// <summary>
        /// Switches the slot from the treasure sprite to the texture, the reverse of the
        /// NotReceived branch above.
        /// </summary>
        protected void SetTextureRewardImage(string imagePath)
        {
            _textureRewardImage.gameObject.SetActive(true);
            _spriteTreasureImage.gameObject.SetActive(false);
            _textureRewardImage.mainTexture = Toolbox.ResourcesManager.LoadObject(imagePath, true) as Texture;
        }

        /// <summary>
        /// Dims Unapplied slots and received normal rewards. Special received, Applied, WaitResult
        /// and NotReceived slots keep full colour. The default case clears the status text and
        /// leaves the colours unchanged.
        /// </summary>
        protected virtual void UpdateNonActiveColor()
        {
            switch (_lotteryRewardData.state)
            {
                case LotteryRewardData.eLotteryRewardState.Unapplied:
                    SetNonActiveColor(true);
                    break;
                case LotteryRewardData.eLotteryRewardState.Received:
                    if (_lotteryRewardData.IsSpecial)
                    {
                        SetNonActiveColor(false);
                    }
                    else
                    {
                        SetNonActiveColor(true);
                    }
                    break;

                case LotteryRewardData.eLotteryRewardState.Applied:
                case LotteryRewardData.eLotteryRewardState.WaitResult:
                case LotteryRewardData.eLotteryRewardState.NotReceived:
                    SetNonActiveColor(false);
                    break;
                default:
                    _labelStatus.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Dimmed slots get the dark tints above and a cream status text. Active slots use white
        /// for the image and the normal text colour for both labels.
        /// </summary>
        protected virtual void SetNonActiveColor(bool isNonActive)
        {
            if (isNonActive)
            {
                _textureRewardImage.color = COLOR_NON_ACTIVE_REWARD_IMAGE;
                _labelRewardNum.color = COLOR_NON_ACTIVE_NUM_TEXT;
                _labelStatus.color = LabelDefine.TEXT_COLOR_CREAM;
            }
            else
            {
                _textureRewardImage.color = Color.white;
                _labelRewardNum.color = LabelDefine.TEXT_COLOR_NORMAL;
                _labelStatus.color = LabelDefine.TEXT_COLOR_NORMAL;
            }
        }
    }
}
