/*
 * Builds a medium-size dialog with only an OK button that closes itself after five seconds and
 * holds an instantiated lottery banner prefab. Create sets the dialog title from the data and
 * hands the data to the prefab's component. Start then loads the banner texture and the message
 * text. The data must therefore be assigned before that component's first frame, and Create does
 * this right after instantiation.
 */
using UnityEngine;

namespace Wizard.Lottery
{
    public class LotteryApplyDialog : MonoBehaviour
    {
        // 人がきちんと文字を読めるその他の制限時間は5秒くらいらしい
        private const float DIALOG_AUTO_CLOSE_TIME = 5f;

        [SerializeField]
        private UITexture _banner;

        [SerializeField]
        private UILabel _label;

        private LotteryApplyData _data;

        /// <summary>
        /// Turns the banner file name into a lottery asset path. isFetch goes straight through to
        /// the resources manager; Start passes true.
        /// </summary>
        public static string GetLotteryTexturePath(LotteryApplyData data, bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.BannerFileName, Cute.ResourcesManager.AssetLoadPathType.Lottery, isFetch);
        }

        public static DialogBase Create(LotteryApplyData data)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            
            // ダイアログのパラメータ調整
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(data.DialogTitle);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.AutoClose(DIALOG_AUTO_CLOSE_TIME);

            // 演出オブジェクトを作る
            GameObject container = MonoBehaviour.Instantiate(UIManager.GetInstance()._lotteryApplyPrefab);

            LotteryApplyDialog instance = container.GetComponent<LotteryApplyDialog>();
            // Assigned before the dialog takes the object, so _data is set by the time Start reads
            // it.
            instance._data = data;

            // ダイアログにセットする
            dialog.SetObj(container);

            return dialog;
        }

        void Start()
        {
            _banner.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetLotteryTexturePath(_data, true));
            _label.text = _data.DialogMessage;
        }
    }
}
