/*
 * Shows one lottery campaign. ChangeSceneLotteryPage stores the lottery number in a static field
 * and switches scene, and onOpen then requests the campaign data. Once LoadResources has preloaded
 * every texture and effect, Init lays out the period label, the grid and the optional double
 * chance box, then signals that the scene is ready. Clicking a NotReceived box sends a receive
 * request, preloads the won item textures, plays a roughly three second opening animation, then
 * refreshes the box and opens a reward dialog; closing that dialog fades the animation out. Every
 * loaded asset path is appended to _loadedResourceList, and onClose releases that list as one
 * group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
 
namespace Wizard.Lottery
{
    public class LotteryPage : UIBase
    {
        /// <summary>
        /// Local position of the box background when a double chance reward exists, shifted 146
        /// units left. Without one it stays at x 0. Init picks this value or the next one by
        /// whether DoubleChanceReward is null.
        /// </summary>
        private readonly Vector3 TREASURE_BACKGROUND_POSITION_WITH_WCHANCE = new Vector3(-146, -50, 0);
        private readonly Vector3 TREASURE_BACKGROUND_POSITION_WITHOUT_WCHANCE = new Vector3(0, -50, 0);

        /// <summary>
        /// Public so LotteryTreasureBox can show these textures for special received boxes and for
        /// boxes in the other states. LoadResources preloads both.
        /// </summary>
        public const string TEXTURE_NAME_RECEIVED_LOTTERY_BOX = "thumbnail_lottery";
        public const string TEXTURE_NAME_BLANK = "thumbnail_blank";

        private const string TEXTURE_NAME_W_CHANCE_TITLE = "lottery_w_chance";

        /// <summary>
        /// Background widths chosen in Init together with the positions above: 622 when a double
        /// chance reward exists, 912 when it does not.
        /// </summary>
        private const int TREASURE_BACKGROUND_WIDTH_WIDTH_WCHANCE = 622;
        private const int TREASURE_BACKGROUND_WIDTH_WIDTHOUT_WCHANCE = 912;

        [SerializeField]
        private UITexture _textureTopImage;
        [SerializeField]
        private UILabel _labelCampaignPeriod;
        [SerializeField]
        private UITexture _backGround;
        [SerializeField]
        private GameObject _originalTreasureBox;
        [SerializeField]
        private UIGrid _gridTreasureBox;
        [SerializeField]
        private LotterySpecialRewardDialog _prefabSpecialRewardDialog;
        [SerializeField]
        private LotteryTreasureBox _doubleChanceTreasureBox;
        [SerializeField]
        private UITexture _textureWChanceTitle;
        [SerializeField]
        private UISprite _treasureBoxBackGround;

        /// <summary>
        /// Reward-opening overlay and its particle effect. RunOpenBoxEffect creates them and
        /// RunHideBoxEffect reuses them. Each opening creates a new overlay and overwrites these
        /// references.
        /// </summary>
        private GameObject _boxOpenEffectObj;
        private GameObject _treasureEffectObj;
        /// <summary>
        /// A single highlight effect instance, created in LoadResources. PlayCurrentRewardEffect
        /// reparents it, so when several rewards are current it ends up on the last one in the
        /// list.
        /// </summary>
        private GameObject _effectCurrentBox;
        /// <summary>
        /// Set when the first opening animation starts and not cleared anywhere here. After that
        /// point, HideBoxEffect runs the hide coroutine for any reward dialog that is closed.
        /// </summary>
        private bool _isPlayBoxOpenEffect = false;
        /// <summary>
        /// Asset paths loaded by this page. The list is used to skip reloading item textures and to
        /// release everything in UnloadResources.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();
        private string _infoSiteUrl = string.Empty;

        /// <summary>
        /// Static so ChangeSceneLotteryPage can set it before the page instance opens. onOpen and
        /// the double chance receive request both read it.
        /// </summary>
        private static int _lotteryNo;

        /// <summary>
        /// Boxes per grid row, keyed by reward count. For example, 8 rewards give 4 per row (two
        /// rows) and 10 give 5. Any other count has no entry, and the lookup in Init throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, int> GRID_PER_LINE = new Dictionary<int, int>()
        {
            {8, 4},
            {10, 5},
        };

        /// <summary>
        /// Entry point for opening this page. The number is stored before the scene change so it is
        /// in place when onOpen sends the info request.
        /// </summary>
        public static void ChangeSceneLotteryPage(int no)
        {
            _lotteryNo = no;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.LotteryPage);
        }

        //シーン開始時の初期化処理
        public override void onFirstStart()
        {
            IsShowFooterMenu = true;

            base.onFirstStart();
        }

        public void OnClickInfoSiteBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Uses the URL captured in Init. Until the info request has completed, the field still
            // holds its empty default.
            UIManager.ShowDialogUrl(Data.SystemText.Get("Mission_0049"), _infoSiteUrl);
        }

        protected override void onOpen()
        {
            base.onOpen();

            // Top bar whose target scene is MyPage. It is placed on the same MyPage layer that
            // RunOpenBoxEffect gives its overlay.
            var topButton = UIManager.GetInstance().CreateTopBar(this.gameObject, Data.SystemText.Get("Mission_0048"), UIManager.ViewScene.MyPage);
            topButton.gameObject.layer = LayerMask.NameToLayer("MyPage");

            LotteryInfoTask task = new LotteryInfoTask();
            task.SetParameter(_lotteryNo);
            // Init runs from the request's callback, so all layout waits for the campaign data.
            // The code argument is not checked.
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
            {
                Init(task.Result);
            }, null, null));
        }

        protected override void onClose()
        {
            base.onClose();

            // Releases every asset path gathered during this visit, including the paths added by
            // opening animations.
            UnloadResources();
        }

        private void Init(LotteryInfoTask.LotteryInfoData lotteryData)
        {
            // The period shown runs from StartTime (converted together with EndTime) to CloseTime,
            // and both strings become the two parameters of the period text.
            var startTime = ConvertTime.ToLocal(lotteryData.StartTime, lotteryData.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG);
            var endTime = ConvertTime.ToLocal(lotteryData.CloseTime, ConvertTime.FORMAT.TIME_DATE_LONG);

            _labelCampaignPeriod.text = Data.SystemText.Get("Mission_0057", new string[] {startTime, endTime});
            _infoSiteUrl = lotteryData.InfoUrl;

            // Precondition: the reward list holds 8 or 10 entries, as GRID_PER_LINE requires.
            _gridTreasureBox.maxPerLine = GRID_PER_LINE[lotteryData.LotteryRewardList.Count];
            _treasureBoxBackGround.width = lotteryData.DoubleChanceReward == null ? TREASURE_BACKGROUND_WIDTH_WIDTHOUT_WCHANCE : TREASURE_BACKGROUND_WIDTH_WIDTH_WCHANCE;
            _treasureBoxBackGround.transform.localPosition = lotteryData.DoubleChanceReward == null ? TREASURE_BACKGROUND_POSITION_WITHOUT_WCHANCE : TREASURE_BACKGROUND_POSITION_WITH_WCHANCE;

            // Several steps must wait for LoadResources to finish, so the layout runs in its
            // callback. Every texture here is read synchronously through LoadObject, and
            // CreateTreasureBoxGrid needs the highlight effect.
            StartCoroutine(LoadResources(lotteryData, () =>
            {
                CreateTreasureBoxGrid(lotteryData.LotteryRewardList);

                if (lotteryData.DoubleChanceReward != null)
                {
                    CreateDoubleChanceTreasureBox(lotteryData.DoubleChanceReward);

                    // This title texture is queued for preloading only when DoubleChanceReward is
                    // set, which matches this branch.
                    var doubleChanceTitleName = Toolbox.ResourcesManager.GetAssetTypePath(TEXTURE_NAME_W_CHANCE_TITLE, ResourcesManager.AssetLoadPathType.Lottery, true);
                    _textureWChanceTitle.mainTexture = Toolbox.ResourcesManager.LoadObject(doubleChanceTitleName, true) as Texture;
                }
                else
                {
                    // With no double chance reward the box is hidden rather than filled, and the
                    // background was already set to the 912 width for this case.
                    _doubleChanceTreasureBox.gameObject.SetActive(false);
                }

                var topImageName = Toolbox.ResourcesManager.GetAssetTypePath(lotteryData.BannerFileName, ResourcesManager.AssetLoadPathType.Lottery, true);
                _textureTopImage.mainTexture = Toolbox.ResourcesManager.LoadObject(topImageName, true) as Texture;

                var backgroundName = Toolbox.ResourcesManager.GetAssetTypePath(lotteryData.BackGroundFileName, ResourcesManager.AssetLoadPathType.Background, true);
                _backGround.mainTexture = Toolbox.ResourcesManager.LoadObject(backgroundName, true) as Texture;

                // Tells the scene manager the page is ready only after every texture and box is in
                // place.
                UIManager.GetInstance().OnReadyViewScene();
                
            }));
        }

        /// <summary>
        /// Builds a de-duplicated list of asset paths, loads it as one group, then prepares the
        /// current-box highlight effect. callBack runs only after the particle shader setup reports
        /// back, not directly after the group load.
        /// </summary>
        private IEnumerator LoadResources(LotteryInfoTask.LotteryInfoData lotteryInfoData, Action callBack)
        {
            var resMgr = Toolbox.ResourcesManager;
            var assetList = new List<string>(); 

            // Only the first normal reward of each entry is preloaded, because that is the image
            // LotteryTreasureBox shows. Entries with no normal rewards are skipped.
            for (int i = 0; i < lotteryInfoData.LotteryRewardList.Count; i++)
            {
                if (lotteryInfoData.LotteryRewardList[i].NormalGotRewardList.Count <= 0)
                {
                    continue;
                }

                var item = lotteryInfoData.LotteryRewardList[i].NormalGotRewardList[0];

                var path = resMgr.GetAssetTypePath(item.TextureName, ResourcesManager.AssetLoadPathType.Item, false);
                // Paths already queued in this batch, or loaded earlier in this visit, are
                // skipped. Two boxes with the same item texture therefore add one path.
                if (!assetList.Contains(path) && !_loadedResourceList.Contains(path))
                {
                    assetList.Add(path);
                }
            }

            if (lotteryInfoData.DoubleChanceReward != null)
            {
                var doubleChanceRewardList = lotteryInfoData.DoubleChanceReward.RewardData.NormalGotRewardList;
                if (doubleChanceRewardList.Count > 0)
                {
                    var path = resMgr.GetAssetTypePath(doubleChanceRewardList[0].TextureName, ResourcesManager.AssetLoadPathType.Item, false);
                    if (!assetList.Contains(path) && !_loadedResourceList.Contains(path))
                    {
                        assetList.Add(path);
                    }
                }

                // The title texture is needed, and later loaded in Init, only when a double chance
                // reward exists.
                assetList.Add(resMgr.GetAssetTypePath(TEXTURE_NAME_W_CHANCE_TITLE, ResourcesManager.AssetLoadPathType.Lottery, false));
            }

            // Fixed textures and the highlight effect are added without the duplicate check used
            // for item textures.
            assetList.Add(resMgr.GetAssetTypePath(lotteryInfoData.BannerFileName, ResourcesManager.AssetLoadPathType.Lottery, false));
            assetList.Add(resMgr.GetAssetTypePath(TEXTURE_NAME_RECEIVED_LOTTERY_BOX, ResourcesManager.AssetLoadPathType.Lottery, false));
            assetList.Add(resMgr.GetAssetTypePath(TEXTURE_NAME_BLANK, ResourcesManager.AssetLoadPathType.Lottery, false));
            assetList.Add(resMgr.GetAssetTypePath(lotteryInfoData.BackGroundFileName, ResourcesManager.AssetLoadPathType.Background, false));
            assetList.Add(resMgr.GetAssetTypePath("cmn_login_icon_3", ResourcesManager.AssetLoadPathType.Effect2D, false));

            if (assetList.Count > 0)
            {
                yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList));
                // Paths are recorded only after the load finishes, so UnloadResources releases the
                // same paths.
                _loadedResourceList.AddRange(assetList);
            }

            _effectCurrentBox = Instantiate(resMgr.LoadObject(resMgr.GetAssetTypePath("cmn_login_icon_3", ResourcesManager.AssetLoadPathType.Effect2D, true), true)) as GameObject;
            // The effect is hidden once its shader setup reports back, and PlayCurrentRewardEffect
            // shows it again on the current box. The paths returned by SetUIParticleShader join
            // the unload list.
            _loadedResourceList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_effectCurrentBox, () =>
            {
                _effectCurrentBox.gameObject.SetActive(false);
                callBack.Call();
            }));
        }

        private void UnloadResources()
        {
            if (_loadedResourceList != null)
            {
                // Releases the whole list as one group and clears it, so a later visit starts
                // empty.
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList); 
                _loadedResourceList.Clear();
            }
        }

        /// <summary>
        /// Clones the template box once per reward into the grid and numbers each info text from 1,
        /// so the third reward gets parameter "3". It then hides the template and asks the grid to
        /// lay out again.
        /// </summary>
        private void CreateTreasureBoxGrid(List<LotteryRewardData> rewardDataList)
        {
            for(int i = 0; i < rewardDataList.Count; i++)
            {
                var rewardData = rewardDataList[i];
                LotteryTreasureBox treasureBox = NGUITools.AddChild(_gridTreasureBox.gameObject, _originalTreasureBox).GetComponent<LotteryTreasureBox>();
                string infoText = Data.SystemText.Get("Mission_0056", new string[]{(i + 1).ToString()});
                // Each click handler captures its own treasureBox, so a click reports the box that
                // was clicked.
                treasureBox.SetData(rewardData, infoText, () =>
                {
                    OnClickTreasureBox(treasureBox, false);
                });

                // Relies on _effectCurrentBox having been created by LoadResources.
                if (rewardData.IsCurrent)
                {
                    PlayCurrentRewardEffect(treasureBox.gameObject);
                }
            }

            // The template is hidden after cloning so only the copies appear.
            _originalTreasureBox.gameObject.SetActive(false);
            // The grid rearranges the newly added children using the maxPerLine value set in Init.
            _gridTreasureBox.repositionNow = true;
        }

        /// <summary>
        /// Fills the scene's fixed double chance box. Its info text takes RequireNum as its
        /// parameter, and its click passes isDoubleChance true so the double chance receive request
        /// is used.
        /// </summary>
        private void CreateDoubleChanceTreasureBox(DoubleChanceData doubleChanceData)
        {
            var infoText = Data.SystemText.Get("Mission_0058", new string[] { doubleChanceData.RequireNum.ToString() });
            _doubleChanceTreasureBox.SetData(doubleChanceData.RewardData, infoText, () =>
            {
                OnClickTreasureBox(_doubleChanceTreasureBox, true);
            });
        }

        private void PlayCurrentRewardEffect(GameObject boxObj)
        {
            // Parented to the box and centred at its origin, so the single effect instance follows
            // that box.
            _effectCurrentBox.transform.parent = boxObj.transform;
            _effectCurrentBox.transform.localPosition = Vector3.zero;

            _effectCurrentBox.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only NotReceived boxes send a receive request. A Received special box reopens its
        /// special dialog, and every other state does nothing. Double chance requests also send the
        /// lottery number, while normal ones send only the mission id.
        /// </summary>
        public void OnClickTreasureBox(LotteryTreasureBox treasureBox, bool isDoubleChance)
        {
            LotteryRewardData rewardData = treasureBox.LotteryRewardData;

            if (rewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_LOTTERY_BOX_TOUCH);
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

                if (isDoubleChance)
                {
                    LotteryReceiveDoubleChanceTask task = new LotteryReceiveDoubleChanceTask();
                    task.SetParameter(_lotteryNo, rewardData.MissionId);
                    StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                    {
                        // The server result replaces the box's data once the opening animation has
                        // run.
                        OnSuccessLotteryReceive(treasureBox, task.Result);
                    }, null, null));
                }
                else
                {
                    LotteryReceiveTask task = new LotteryReceiveTask();
                    task.SetParameter(rewardData.MissionId);
                    StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                    {
                        OnSuccessLotteryReceive(treasureBox, task.Result);
                    }, null, null));
                }
            }
            else if (rewardData.state == LotteryRewardData.eLotteryRewardState.Received)
            {
                if (rewardData.IsSpecial)
                {
                    ShowReceivedDialog(rewardData);
                }
            }
        }

        /// <summary>
        /// Preloads the item texture of every normal reward won that is not yet loaded. It then
        /// plays the opening animation, and at its end updates the player's goods, refreshes the
        /// box and shows the dialog.
        /// </summary>
        private void OnSuccessLotteryReceive(LotteryTreasureBox treasureBox, LotteryRewardData receiveRewardData)
        {
            var assetList = new List<string>();

            var normalRewardList = receiveRewardData.NormalGotRewardList;
            for (int i = 0; i < normalRewardList.Count; i++)
            {
                var path = Toolbox.ResourcesManager.GetAssetTypePath(normalRewardList[i].TextureName, ResourcesManager.AssetLoadPathType.Item, false);
                if (!assetList.Contains(path) && !_loadedResourceList.Contains(path))
                {
                    assetList.Add(path);
                }
            }

            // The load runs even when assetList is empty. The recorded paths join the unload list
            // before the animation starts.
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(assetList, delegate()
            {
                this._loadedResourceList.AddRange(assetList);
                StartCoroutine(RunOpenBoxEffect(receiveRewardData.DialogMessage, () =>
                {
                    // The box is refreshed only after the animation. Its item texture was loaded
                    // above, which UpdateRewardImage needs because it loads synchronously.
                    receiveRewardData.UpdateHaveUserGoodsByNormalRwardList();
                    treasureBox.UpdateData(receiveRewardData);
                    ShowReceivedDialog(receiveRewardData);
                }));
            }));
        }

        /// <summary>
        /// Both branches build the same medium, OK-only dialog titled with DialogMessage, and both
        /// fade the opening overlay on close. Special rewards embed a LotterySpecialRewardDialog
        /// showing the description; others get a reward list with every normal reward's type, id
        /// and count.
        /// </summary>
        private void ShowReceivedDialog(LotteryRewardData lotteryRewardData)
        {
            if (lotteryRewardData.IsSpecial)
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(lotteryRewardData.DialogMessage);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.OnClose = HideBoxEffect;

                var obj = UnityEngine.Object.Instantiate(_prefabSpecialRewardDialog.gameObject);
                dialog.SetObj(obj);
                var specialRewardDialog = obj.GetComponent<LotterySpecialRewardDialog>();
                specialRewardDialog.Init(lotteryRewardData);
            }
            else
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(lotteryRewardData.DialogMessage);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                dialog.OnClose = HideBoxEffect;

                var obj = UnityEngine.Object.Instantiate(UIManager.GetInstance().GetRewardDialogPrefab().gameObject);
                dialog.SetObj(obj);
                var rewardDialog = obj.GetComponent<RewardBase>();

                for (int i = 0; i < lotteryRewardData.NormalGotRewardList.Count; i++)
                {
                    var normalGotReward = lotteryRewardData.NormalGotRewardList[i];
                    rewardDialog.AddReward(normalGotReward.RewardType, normalGotReward.RewardId, normalGotReward.RewardGotNum);
                }

                rewardDialog.EndCreate();
            }
        }

        /// <summary>
        /// Plays the box-opening overlay. It blocks touch and the back key, loads and instantiates
        /// the treasure particle, fades and slides the parts in, then swaps the closed box for the
        /// particle. Waits of 0.8, 1 and 1.2 seconds add up to about three seconds after the effect
        /// load before endAction runs.
        /// </summary>
        private IEnumerator RunOpenBoxEffect(string message, Action endAction)
        {
            _isPlayBoxOpenEffect = true;
            UIManager.GetInstance().OpenNotTouch();
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

            // 必要なオブジェクトを生成
            _boxOpenEffectObj = NGUITools.AddChild(gameObject, Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as GameObject);

            // The prefab's NguiObjs lists are read by index: sprites 0, 1 and 2 serve as
            // background, window and box, and label 0 holds the message. RunHideBoxEffect reads
            // the same first two sprite indices.
            NguiObjs rewardObjs = _boxOpenEffectObj.GetComponent<NguiObjs>();
            UISprite bg = rewardObjs.sprites[0];
            UISprite window = rewardObjs.sprites[1];
            UISprite box = rewardObjs.sprites[2];
            UIManager.GetInstance().AttachAtlas(box.gameObject);
            UILabel label = rewardObjs.labels[0];
            label.text = message;

            UIPanel panel = _boxOpenEffectObj.GetComponent<UIPanel>();
            // The panel stays invisible while the effect loads and the parts get their starting
            // values, and is shown at alpha 1 further down.
            panel.alpha = 0;

            box.spriteName = "box_2pick_05_close";

            string loadEffectName = "cmn_arena_treasure_6";

            var loadList = new List<string>();
            loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, false));
            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
            // The effect path is recorded for release in UnloadResources, and the paths returned
            // by the shader setup below are recorded too.
            _loadedResourceList.AddRange(loadList);

            _treasureEffectObj = UnityEngine.Object.Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true), true) as GameObject) as GameObject;
            _treasureEffectObj.transform.parent = _boxOpenEffectObj.transform;
            _loadedResourceList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_treasureEffectObj, null));

            _boxOpenEffectObj.SetLayer(LayerMask.NameToLayer("MyPage"));

            // 初期設定
            bg.alpha = 0f;
            box.alpha = 0f;
            label.alpha = 0f;
            panel.alpha = 1f;

            // Tween生成
            TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
            TweenAlpha.Begin(label.gameObject, 0.5f, 1f);
            TweenAlpha.Begin(box.gameObject, 0.5f, 1f);

            // Starting values for the slide-in, all animated over 0.5 seconds. The label moves
            // from x 100 to 20, the window scales vertically from 0.01 to 1, and the box rises
            // from y 0 to 20. The background fades only to 0.65.
            label.transform.localPosition = new Vector3(100, 0, 0);
            window.transform.localScale = new Vector3(1f, 0.01f, 1f);
            box.transform.localPosition = new Vector3(180f, 0, 0);

            iTween.MoveTo(label.gameObject, iTween.Hash("x", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo(window.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.MoveTo(box.gameObject, iTween.Hash("y", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

            yield return new WaitForSeconds(0.8f);

            TweenAlpha.Begin(label.gameObject, 0.5f, 0f);
            // The label fades out while the box slides from x 180 to x 0 over 0.7 seconds, and the
            // open sound plays alongside.
            iTween.MoveTo(box.gameObject, iTween.Hash("x", 0f, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

            // サウンド再生
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);
            yield return new WaitForSeconds(1f);

            // The particle is placed where the box ended, scaled to 320 × 1.75 = 560, and then
            // replaces the hidden box.
            _treasureEffectObj.transform.localPosition = box.transform.localPosition;
            _treasureEffectObj.transform.localScale = Vector3.one * 320 * 1.75f;
            _treasureEffectObj.SetActive(true);
            box.gameObject.SetActive(false);

            yield return new WaitForSeconds(1.2f);

            // 終了処理
            endAction.Call();
            // Touch blocking and the back key are lifted only after endAction has opened the
            // dialog.
            UIManager.GetInstance().offNotTouch();
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
        }

        /// <summary>
        /// Set as OnClose for every reward dialog. It does nothing until an opening animation has
        /// played during this visit.
        /// </summary>
        private void HideBoxEffect()
        {
            if (_isPlayBoxOpenEffect)
            {
                StartCoroutine(RunHideBoxEffect());
            }
        }

        /// <summary>
        /// Fades the overlay's background and window over 0.3 seconds, hides the particle at once,
        /// then deactivates the overlay. It works on the latest _boxOpenEffectObj and
        /// _treasureEffectObj.
        /// </summary>
        private IEnumerator RunHideBoxEffect()
        {
            NguiObjs rewardObjs = _boxOpenEffectObj.GetComponent<NguiObjs>();
            UISprite bg = rewardObjs.sprites[0];
            UISprite window = rewardObjs.sprites[1];

            // Tween生成
            TweenAlpha.Begin(bg.gameObject, 0.3f, 0f);
            TweenAlpha.Begin(window.gameObject, 0.3f, 0f);

            _treasureEffectObj.SetActive(false);
            yield return new WaitForSeconds(0.3f);

            _boxOpenEffectObj.SetActive(false);
        }
    }
}
