/*
 * Drives the shared overlay of the login-bonus screen: the title, a skip button, a "touch" prompt
 * with an alpha tween, and a sliding banner that shows the next reward. Awake fills the fixed
 * texts, caches the prompt's tween and hides the banner. SetTitleLabel has to run before
 * ShowTitleLabel because it sets the title alpha to zero, which the coroutine then fades in.
 * ShowTitleLabel and DisplayNextInfo are coroutines and do nothing until they are started.
 * HideNextInfo hides the banner and stops its tweens at any point.
 */
using UnityEngine;

using System.Collections;

using System;

namespace Wizard.UI.LoginBonus
{
    public class Common : MonoBehaviour
    {
        [SerializeField] private UILabel        _label_title;
        [SerializeField] private GameObject     _obj_skipBtn;
        [SerializeField] private UILabel        _label_skipBtn;
        [SerializeField] private GameObject     _obj_touchRoot;
        [SerializeField] private UILabel        _label_touch;
        [SerializeField] private UIPanel        _panel_nextInfoRoot;
        [SerializeField] private UISprite       _sprite_nextInfo;
        [SerializeField] private UILabel        _label_nextInfo;

        /// <summary>
        /// Banner timing in seconds. DisplayNextInfo waits 0.1 + (0.5 + 1.5) + 0.3 = 2.4 seconds in
        /// total before it deactivates the panel.
        /// </summary>
        private const float NEXTLABEL_MOVEIN_SEC    = 0.5f;
        private const iTween.EaseType NEXTLABEL_MOVEIN_EASETYPE
                                                    = iTween.EaseType.easeInOutExpo;

        private const float NEXTLABEL_MOVEOUT_SEC   = 0.3f;
        private const iTween.EaseType NEXTLABEL_MOVEOUT_EASETYPE
                                                    = iTween.EaseType.easeInOutExpo;

        private const float NEXTLABEL_MOVEWAIT_SEC  = 1.5f;

        /// <summary>
        /// Off-screen local positions: the banner comes in from x = 1500 and leaves toward x =
        /// -1500.
        /// </summary>
        private static readonly Vector3 NEXTLABEL_POS_FRAMEIN = new Vector3(1500.0f, 0.0f, 0.0f);
        private static readonly Vector3 NEXTLABEL_POS_FRAMEOUT = new Vector3(-1500.0f, 0.0f, 0.0f);

        /// <summary>
        /// Cached from the touch label in Awake. ActivateTouchObject reads and rewrites its
        /// endpoints each time the prompt is shown.
        /// </summary>
        private TweenAlpha      _tweenAlpha_touchLabel;

        //--------------------------------------------------------------
        //! @brief  起動時処理
        //--------------------------------------------------------------
        private void Awake()
        {
            // 文字列設定
            var systemText          = Data.SystemText;
            _label_skipBtn.text     = systemText.Get("Scenario_0003");
            _label_touch.text       = systemText.Get("Common_0146");

            // The touch label must carry a TweenAlpha, because ActivateTouchObject uses this
            // reference without a null check.
            _tweenAlpha_touchLabel  = _label_touch.gameObject.GetComponent<TweenAlpha>();

            // The banner panel stays hidden until DisplayNextInfo turns it on.
            _panel_nextInfoRoot.gameObject.SetActive(false);
        }

        //--------------------------------------------------------------
        //! @brief  タイトル文字列設定
        //--------------------------------------------------------------
        public void SetTitleLabel(string text)
        {
            _label_title.text = text;
            // Starts fully transparent so ShowTitleLabel can fade it in from zero.
            _label_title.alpha = 0.0f;
        }

        //--------------------------------------------------------------
        //! @brief  タイトル文字列を表示する
        //--------------------------------------------------------------
        public IEnumerator ShowTitleLabel(float time_0, float time_1)
        {
            // フェードインしながらその場でバウンド
            Vector3 pos = _label_title.transform.localPosition;
            // Two-stage bounce. Over time_0 the label moves from 100 units above its rest position
            // to 10 above while fading to full alpha, then over time_1 it settles onto the rest
            // position. With a rest y of 0, y goes 100 to 10, then 10 to 0.
            _label_title.transform.localPosition = pos + Vector3.up * 100.0f;
            TweenAlpha.Begin(_label_title.gameObject, time_0, 1.0f);
            iTween.MoveTo(_label_title.gameObject, iTween.Hash("y", pos.y + 10.0f, "time", time_0, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

            yield return new WaitForSeconds(time_0);

            // Snapping to exactly 10 above the rest position makes the second move start from a
            // known point, wherever the first tween ended.
            _label_title.transform.localPosition = pos + Vector3.up * 10.0f;
            iTween.MoveTo(_label_title.gameObject, iTween.Hash("y", pos.y, "time", time_1, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }

        //--------------------------------------------------------------
        //! @brief  スキップボタンにコールバックを登録する
        //--------------------------------------------------------------
        public void SetCallbackToSkipBtn(Action callback)
        {
            // Assigns onClick instead of adding to it, so each call replaces the handler and only
            // the latest callback fires.
            UIEventListener.Get(_obj_skipBtn).onClick = (go) => {
                callback();
            };
        }

        //--------------------------------------------------------------
        //! @brief  スキップボタン存在可能フレームならば、オブジェクトを有効化する
        //--------------------------------------------------------------
        public void ActivateSkipBtn()
        {
            _obj_skipBtn.SetActive(true);
        }

        //--------------------------------------------------------------
        //! @brief  スキップボタン存在可能フレームならば、オブジェクトを無効化する
        //--------------------------------------------------------------
        public void InactivateSkipBtn()
        {
            _obj_skipBtn.SetActive(false);
        }

        //--------------------------------------------------------------
        //! @brief  画面終始まで表示可能フレームならば、オブジェクトを有効化する
        //--------------------------------------------------------------
        public void ActivateTouchObject()
        {
            _obj_touchRoot.SetActive(true);

            // Puts the lower alpha in from, then swaps the pair back when the tween is running in
            // reverse, so the endpoints match its direction before it restarts. Example: from 1
            // and to 0.2 with direction Forward become from 0.2 and to 1.
            float from = _tweenAlpha_touchLabel.from;
            float to = _tweenAlpha_touchLabel.to;
            if (from > to)
            {
                float tmp = from;
                from = to;
                to = tmp;
            }

            if (_tweenAlpha_touchLabel.direction == AnimationOrTween.Direction.Forward)
            {
                _tweenAlpha_touchLabel.from = from;
                _tweenAlpha_touchLabel.to   = to;
            }
            else
            {
                _tweenAlpha_touchLabel.from = to;
                _tweenAlpha_touchLabel.to   = from;
            }

            _tweenAlpha_touchLabel.ResetToBeginning();
            _tweenAlpha_touchLabel.PlayForward();
        }

        //--------------------------------------------------------------
        //! @brief  画面終始まで表示可能フレームならば、オブジェクトを無効化する
        //--------------------------------------------------------------
        public void InactivateTouchObject()
        {
            _obj_touchRoot.SetActive(false);
        }

        //--------------------------------------------------------------
        //! @brief  次のイベントの情報を表す文字列を表示
        //--------------------------------------------------------------
        public IEnumerator DisplayNextInfo(Wizard.Scripts.Network.Data.TaskData.Arena.Reward nextReward)
        {
            // Turned on first so the panel and its tweens run; it is turned off again at the end
            // of the coroutine.
            _panel_nextInfoRoot.gameObject.SetActive(true);

            // パラメータ設定
            _label_nextInfo.text = Data.SystemText.Get("LoginBonus_0002", new string[]{nextReward.UserGoodsData.Name, nextReward.num.ToString()});

            // アニメーションを再生する
            _panel_nextInfoRoot.transform.localPosition = NEXTLABEL_POS_FRAMEIN;
            _panel_nextInfoRoot.alpha = 0.0f;

            TweenAlpha.Begin(_panel_nextInfoRoot.gameObject, NEXTLABEL_MOVEIN_SEC, 1.0f);

            // Stopping any running iTween on the panel first keeps an earlier move from fighting
            // this one; the sprite gets the same treatment below.
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.MoveTo(_panel_nextInfoRoot.gameObject, iTween.Hash(
                          "islocal", true,
                          "x", 0.0f,
                          "time", NEXTLABEL_MOVEIN_SEC,
                          "easetype", NEXTLABEL_MOVEIN_EASETYPE
            ));

            _sprite_nextInfo.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);

            iTween.Stop(_sprite_nextInfo.gameObject);
            iTween.ScaleTo(_sprite_nextInfo.gameObject, iTween.Hash(
                           "y", 1.0f,
                           "time", NEXTLABEL_MOVEIN_SEC,
                           "easetype", NEXTLABEL_MOVEIN_EASETYPE
            ));


            // The cut-in sound plays 0.1 seconds after the slide starts.
            yield return new WaitForSeconds(0.1f);

            // 音を鳴らす
            SoundMgr soundManager = GameMgr.GetIns().GetSoundMgr();

            soundManager.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);

            // This wait ends 2.1 seconds after the slide began. The slide lasts 0.5 seconds, so
            // the banner holds still for about 1.6 seconds before it leaves.
            yield return new WaitForSeconds(NEXTLABEL_MOVEIN_SEC + NEXTLABEL_MOVEWAIT_SEC);

            // Reverses the entry over 0.3 seconds: fade to zero, slide to x = -1500, and squash
            // the sprite back to a height of 0.01.
            TweenAlpha.Begin(_panel_nextInfoRoot.gameObject, NEXTLABEL_MOVEOUT_SEC, 0.0f);
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.MoveTo(_panel_nextInfoRoot.gameObject, iTween.Hash(
                          "islocal", true,
                          "x", NEXTLABEL_POS_FRAMEOUT.x,
                          "time", NEXTLABEL_MOVEOUT_SEC,
                          "easetype", NEXTLABEL_MOVEOUT_EASETYPE
            ));

            // Reset to full scale so the squash always starts from the same size.
            _sprite_nextInfo.transform.localScale = Vector3.one;

            iTween.Stop(_sprite_nextInfo.gameObject);
            iTween.ScaleTo(_sprite_nextInfo.gameObject, iTween.Hash(
                           "y", 0.01f,
                           "time", NEXTLABEL_MOVEOUT_SEC,
                           "easetype", NEXTLABEL_MOVEOUT_EASETYPE
            ));
                      
            // 音を鳴らす
            soundManager.PlaySe(Se.TYPE.SYS_MAP_CUTIN_TEXT);

            yield return new WaitForSeconds(NEXTLABEL_MOVEOUT_SEC);
            // Turned off only after the full slide-out time has passed.
            _panel_nextInfoRoot.gameObject.SetActive(false);
        }

        //--------------------------------------------------------------
        //! @brief  次のイベントの情報を表す文字列を非表示
        //--------------------------------------------------------------
        public void HideNextInfo()
        {
            // Does not stop a DisplayNextInfo coroutine that is already running; that coroutine
            // goes on with its own waits and tweens.
            _panel_nextInfoRoot.gameObject.SetActive(false);
            iTween.Stop(_panel_nextInfoRoot.gameObject);
            iTween.Stop(_sprite_nextInfo.gameObject);
        }
    }
}
