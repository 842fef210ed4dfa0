/*
 * Sets up a story summary dialog from one SetSummary call. It shows either a toggle row (battle
 * skip, movie subtitles or both) or none, and picks one of two summary labels to match. It also
 * places the label and the class icon block at one of several fixed local positions. Each shown
 * toggle starts from its PlayerPrefsWrapper value and writes changes back. A class list, when
 * given, is drawn by cloning a hidden template into one or two tables.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;


namespace Wizard
{
	public class StorySummaryDialog : MonoBehaviour
	{
        [SerializeField]
        UILabel _summaryLabel;

        [SerializeField]
        UILabel _summaryLabelBattleSkip;

        [SerializeField]
        GameObject _toggleParent;

        [SerializeField]
        UIToggle _toggleSingle;

        [SerializeField]
        UILabel _labelToggleSingle;

        [SerializeField]
        UIToggle _toggleBattleSkip;

        [SerializeField]
        UIToggle _toggleMovieSubtitles;

        [SerializeField]
        GameObject _classIconNameParent;

        [SerializeField]
        UITable _classIconNameTable_1;

        [SerializeField]
        UITable _classIconNameTable_2;

        [SerializeField]
        ClassIconName _classIconNameOriginal;

        /// <summary>
        /// The summary label has four positions, one for each mix of toggle row and class list. The
        /// class block sits at -70 without toggles and at 0 with them.
        /// </summary>
        readonly Vector3 SUMMARY_LABEL_POS = new Vector3(0, 0, 0);
        readonly Vector3 SUMMARY_LABEL_POS_BATTLESKIP = new Vector3(0, 52, 0);
        readonly Vector3 SUMMARY_LABEL_POS_CLASSLIST = new Vector3(0, 62, 0);
        readonly Vector3 SUMMARY_LABEL_POS_BATTLESKIP_CLASSLIST = new Vector3(0, 96, 0);
        readonly Vector3 CLASS_PARENT_POS = new Vector3(0, -70, 0);
        readonly Vector3 CLASS_PARENT_POS_BATTLESKIP = new Vector3(0, 0, 0);


        void Start()
        {
            // Hides the template that SetAbleDeckClassList clones for each class.
            _classIconNameOriginal.gameObject.SetActive(false);
        }



        /// <summary>
        /// ダイアログにセットアップ情報追加
        /// </summary>
        /// <param name="summary"> 経緯テキスト </param>
        /// <param name="isBattleSkipToggle"> バトルスキップのトグルを表示するか </param>
        /// <param name="isMovieSubtitles"> ムービー字幕のトグルを表示するか </param>
        /// <param name="availableDeckClassList"> 使用可能なクラスIdのリスト </param>
        public void SetSummary(string summary, bool isBattleSkipToggle, bool isMovieSubtitles, List<int> availableDeckClassList = null)
        {
            // バトルスキップ可能なクリア済みストーリーなら、ボタンを表示
            SetToggleButtons(isBattleSkipToggle, isMovieSubtitles);

            // 使用可能クラスの表示設定(リストが無い場合は、表示しない)
            if (availableDeckClassList != null)
            {
                // The class block appears only when a list is passed; null hides it.
                _classIconNameParent.gameObject.SetActive(true);
                SetAbleDeckClassList(availableDeckClassList);
            }
            else
            {
                _classIconNameParent.gameObject.SetActive(false);
            }

            // 経緯表示設定
            if (isBattleSkipToggle || isMovieSubtitles)
            {
                // The battle-skip label variant is used whenever either toggle is shown, not only
                // for battle skip.
                _summaryLabelBattleSkip.gameObject.SetActive(true);
                _summaryLabel.gameObject.SetActive(false);
                _summaryLabelBattleSkip.SetWrapText(summary);

                if (availableDeckClassList != null)
                {
                    // Positions are assigned in local space through transform.localPosition, not
                    // position.
                    _summaryLabelBattleSkip.transform.localPosition = SUMMARY_LABEL_POS_BATTLESKIP_CLASSLIST;
                    // With toggles and classes, the label moves up to 96 and the class block to 0.
                    _classIconNameParent.transform.localPosition = CLASS_PARENT_POS_BATTLESKIP;
                }
                else
                {
                    // The class block is not moved here, since it is hidden when no list was
                    // passed.
                    _summaryLabelBattleSkip.transform.localPosition = SUMMARY_LABEL_POS_BATTLESKIP;
                }
            }
            else
            {
                // With no toggles, the plain label is shown and placed at 62 above a class block
                // at -70, or at the origin when there are no classes.
                _summaryLabelBattleSkip.gameObject.SetActive(false);
                _summaryLabel.gameObject.SetActive(true);
                _summaryLabel.SetWrapText(summary);

                if (availableDeckClassList != null)
                {
                    _summaryLabel.transform.localPosition = SUMMARY_LABEL_POS_CLASSLIST;
                    _classIconNameParent.transform.localPosition = CLASS_PARENT_POS;
                }
                else
                {
                    _summaryLabel.transform.localPosition = SUMMARY_LABEL_POS;
                }
            }
        }


        /// <summary>
        /// バトルスキップ、ムービー字幕の
        /// トグルボタンの表示を設定
        /// </summary>
        /// <param name="isBattleSkip"></param>
        /// <param name="isMovieSubtitles"></param>
        private void SetToggleButtons(bool isBattleSkip, bool isMovieSubtitles)
        {
            //バトルスキップ、ムービー字幕いずれも無効なら終了
            if(!isBattleSkip && !isMovieSubtitles)
            {
                // Hiding the parent hides the whole toggle row, so the child toggles are left as
                // they are.
                _toggleParent.SetActive(false);
                return;
            }
            
            //バトルスキップ、ムービー字幕いずれか、又は両方が有効
            _toggleParent.SetActive(true);
            // All three toggles are hidden first, so only the ones set up below become visible.
            _toggleSingle.gameObject.SetActive(false);
            _toggleBattleSkip.gameObject.SetActive(false);
            _toggleMovieSubtitles.gameObject.SetActive(false);

            if (isBattleSkip && isMovieSubtitles)
            {
                // With both options each gets its own toggle. With one option the shared single
                // toggle is used, and its label text is swapped.
                SetBattleSkipToggle(_toggleBattleSkip);
                SetMovieSubtitlesToggle(_toggleMovieSubtitles);
            }
            else if (isBattleSkip)
            {
                SetBattleSkipToggle(_toggleSingle);
                // Labels the shared toggle for battle skip, which reuses one control for either
                // option.
                _labelToggleSingle.text = Data.SystemText.Get("Story_0035");
            }
            else if(isMovieSubtitles)
            {
                SetMovieSubtitlesToggle(_toggleSingle);
                _labelToggleSingle.text = Data.SystemText.Get("OtherConfig_0064");
            }
        }

        private void SetBattleSkipToggle(UIToggle toggle)
        {
            toggle.gameObject.SetActive(true);
            // The starting value comes from save data before the handler is attached. The first
            // handler call only writes it back and plays no sound.
            toggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE);
            var isFirst = true;
            EventDelegate.Add(toggle.onChange, () => {
                if(!isFirst)
                {
                    GameMgr.GetIns().GetSoundMgr().PlayToggleSe(toggle.value);
                }
                isFirst = false;
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE, toggle.value);
            });
        }

        private void SetMovieSubtitlesToggle(UIToggle toggle)
        {
            toggle.gameObject.SetActive(true);
            // Works like the battle-skip toggle, but bound to the movie subtitles key that
            // SwitchLanguage also sets.
            toggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES);
            var isFirst = true;
            EventDelegate.Add(toggle.onChange, () => {
                if(!isFirst)
                {
                    GameMgr.GetIns().GetSoundMgr().PlayToggleSe(toggle.value);
                }
                isFirst = false;
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES, toggle.value);
            });
        }


        /// <summary>
        /// 使用可能なクラス一覧をアイコンで表示
        /// </summary>
        /// <param name="classIds"> 使用可能なクラスIdのリスト </param>
        private void SetAbleDeckClassList(List<int> classIds)
        {
            _classIconNameTable_1.gameObject.SetActive(true);

            // The second table appears only when the classes outnumber the first table's columns.
            // With 4 columns and 6 classes, 4 go in the first table and 2 in the second.
            if(classIds.Count > _classIconNameTable_1.columns)
            {
                _classIconNameTable_2.gameObject.SetActive(true);
            }
            else
            {
                _classIconNameTable_2.gameObject.SetActive(false);
            }

            for(int i = 0; i < classIds.Count; i++)
            {
                ClassIconName classIconName = null;
                // Every index at or beyond the first table's column count goes to the second
                // table, so all the overflow lands there.
                if(i < _classIconNameTable_1.columns)
                {
                    classIconName = NGUITools.AddChild(_classIconNameTable_1.gameObject, _classIconNameOriginal.gameObject).GetComponent<ClassIconName>();
                }
                else
                {
                    classIconName = NGUITools.AddChild(_classIconNameTable_2.gameObject, _classIconNameOriginal.gameObject).GetComponent<ClassIconName>();
                }
                // Each clone is given its class id after it is added under its table.
                classIconName.SetClass(classIds[i]);
            }
        }
	}
}
