/*
 * Shows a small dialog with an OK button, a lottery banner and a tweet button. Create builds the
 * dialog, instantiates the prefab and links it to the dialog, then stores the banner name and the
 * dialog on the component. Unity then calls Start, which loads the banner asynchronously and runs
 * Init only after the load finishes. Init shows the texture, wires the button, and registers the
 * banner to be released when the dialog closes.
 */
using UnityEngine;
using System.Collections;
using System;
using Cute;
using static Cute.Toolbox;

namespace Wizard.Lottery
{
    public class LotteryTwitterDialog : MonoBehaviour
    {
        const int LOTTERY_TWITTER_DIALOG_DEPTH = 300; // UI層

        [SerializeField]
        private UITexture _textureBanner;

        [SerializeField]
        private UIButton _buttonTweet;

        private DialogBase _dialog;

        private string _bannerName = string.Empty;

        private string _loadedBannaerResourcePath = string.Empty;

        /// <summary>
        /// The fields are set in the same call right after Instantiate, so they are in place before
        /// Unity runs Start on this component.
        /// </summary>
        public static void Create(string bannerName)
        {
            /* ダイアログ作成 */
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(Data.SystemText.Get("Mission_0063"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            GameObject dialogObj = GameObject.Instantiate(Resources.Load("UI/layoutParts/Dialog/LotteryTwitterDialog")) as GameObject;
            LotteryTwitterDialog dialogScript = dialogObj.GetComponent<LotteryTwitterDialog>();
            //ダイアログにヒモづけ
            dialog.SetObj(dialogObj);

            /* パラメータの初期化 */
            {
                dialogScript._bannerName = bannerName;
                dialogScript._dialog = dialog;
            }
        }

        void Start()
        {
            StartCoroutine(LoadBannerResource(() =>
            {
                Init();
            }));
        }

        private IEnumerator LoadBannerResource(Action onFinish)
        {
            var path = GetBannerTexturePath(false);
            // The path is recorded only after the load has completed. UnloadResource later removes
            // whatever path is stored here and then resets it to empty.
            yield return Cute.Toolbox.ResourcesManager.LoadAssetAsync(path);
            _loadedBannaerResourcePath = path;

            onFinish.Call();
        }

        private void Init()
        {
            // The texture is read through the fetch variant of the path (true), while
            // LoadBannerResource loaded the non-fetch variant (false).
            _textureBanner.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetBannerTexturePath(true));
            // Clearing first keeps a single tweet handler on the button even if Init runs more
            // than once.
            _buttonTweet.onClick.Clear();
            _buttonTweet.onClick.Add(new EventDelegate(() =>
            {
                OnClickTweetButton();
            }
            ));

            _dialog.OnClose += () =>
            {
                UnloadResource();
            };
        }

        private void UnloadResource()
        {
            Cute.Toolbox.ResourcesManager.RemoveAsset(_loadedBannaerResourcePath);
            _loadedBannaerResourcePath = string.Empty;
        }

        private string GetBannerTexturePath(bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath( _bannerName, Cute.ResourcesManager.AssetLoadPathType.Lottery, isFetch);
        }

        private void OnClickTweetButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            var task = new LotteryReceiveTweetDataTask();
            // Whether or not tweet data comes back, the dialog is closed.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (result) =>
            {
                var data = task.LotteryTweetData;
                if (data != null)
                {
                    _dialog.Close();
                }
                else
                {
                    _dialog.Close();
                }
            }, null, null, true));
        }
    }
}
