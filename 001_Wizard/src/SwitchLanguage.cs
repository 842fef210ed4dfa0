/*
 * Runs a language settings dialog with separate text and voice languages.
 * CreateSwitchLanguageDialog must run first: it stores the host dialog, loads the saved choices
 * into the pending fields and wires the decide button. The text and voice drumroll dialogs then
 * hide that host, change the pending fields and reopen it. Two fixed tables give the voice
 * languages allowed for each text language and the system-text keys that name them. The languages
 * are written to save data only by the confirm dialog's button, which also reloads data and sets
 * movie subtitles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Cute;
using static Cute.Toolbox;
using Wizard;


/// <summary>
/// 言語切替のUIに利用したりするもの
/// </summary>
public class SwitchLanguage : MonoBehaviour
{
    /// <summary>
    /// Serves two purposes: the fallback drumroll position, and the index into a
    /// _dictTableVoiceLanguage row that picks the default voice language, which is the row's first
    /// entry.
    /// </summary>
    private const int DEFAULT_INDEX = 0;

    // UI
    [SerializeField] UILabel _labelSelectTextLanguage;
    [SerializeField] UILabel _labelSelectVoiceLanguage;

    // 言語一覧
    private List<string> _languageTextList = new List<string>();    // 画面表示用テキスト一覧
    /// <summary>
    /// Filled in step with _languageTextList from Global.LanguagePropList, so the same index gives
    /// a language's key and its display name.
    /// </summary>
    private List<string> _languageKeyList = new List<string>();     // 言語キー一覧
    private List<string> _languageTextListVoice = new List<string>();   // 音声言語の画面表示用テキスト一覧

    private int _currentTextIndex;  // 表記言語のTable:LANG_TYPE.xlsにおいて利用するIndex
    private int _currentVoiceIndex; // 音声言語のTable:LANG_TYPE.xlsにおいて利用するIndex

    /// <summary>
    /// These pending choices change freely while the dialogs are open and are compared with the
    /// saved settings by IsSameCurrentLanguage.
    /// </summary>
    private string _selectTextLanguage = string.Empty; // 選択した表記言語
    private string _selectVoiceLanguage = string.Empty; // 選択した音声言語

    // 音声言語選択が無い言語の表記が音声言語の言語で表記される場合の文例キー（表記着：音声言語）
    private Dictionary<string, Dictionary<string, string>> _dictTableVoiceLanguageViewText = new Dictionary<string, Dictionary<string, string>>()
    {
        {Global.LANG_TYPE.Eng.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Eng.ToString(), "System_Eng_Eng"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Eng_Jpn"}
            }
        },
        {Global.LANG_TYPE.Kor.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Kor.ToString(), "System_Kor_Kor"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Kor_Jpn"}
            }
        },
        {Global.LANG_TYPE.Chs.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Jpn.ToString(), "System_Chs_Jpn"}
            }
        },
        {Global.LANG_TYPE.Cht.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Jpn.ToString(), "System_Cht_Jpn"}
            }
        },
        {Global.LANG_TYPE.Fre.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Eng.ToString(), "System_Fre_Eng"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Fre_Jpn"}
            }
        },
        {Global.LANG_TYPE.Ita.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Eng.ToString(), "System_Ita_Eng"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Ita_Jpn"}
            }
        },
        {Global.LANG_TYPE.Ger.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Eng.ToString(), "System_Ger_Eng"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Ger_Jpn"}
            }
        },
        {Global.LANG_TYPE.Spa.ToString(), new Dictionary<string, string>()
            {
                {Global.LANG_TYPE.Eng.ToString(), "System_Spa_Eng"},
                {Global.LANG_TYPE.Jpn.ToString(), "System_Spa_Jpn"}
            }
        }
    };

    // 音声言語の補完表
    // <!!>言語が追加された場合はここを修正
    private static readonly Dictionary<string, string[]> _dictTableVoiceLanguage = new Dictionary<string, string[]>()
    {
        { Global.LANG_TYPE.Eng.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Kor.ToString(), new string[] { Global.LANG_TYPE.Kor.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Chs.ToString(), new string[] { Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Cht.ToString(), new string[] { Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Fre.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Ita.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() } },
        { Global.LANG_TYPE.Ger.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() }},
        { Global.LANG_TYPE.Spa.ToString(), new string[] { Global.LANG_TYPE.Eng.ToString(), Global.LANG_TYPE.Jpn.ToString() }},
    };

    // 表記言語選択時の音声言語としてデフォルトに適用する言語を取得
    public static string GetDefaultVoiceLanguage(string languageKey)
    {
        // Returns the first voice entry for a known text language, so "Fre" gives "Eng" and "Chs"
        // gives "Jpn". A key without a row, such as "Jpn" itself, falls back to "Jpn".
        return _dictTableVoiceLanguage.ContainsKey(languageKey) ? _dictTableVoiceLanguage[languageKey][DEFAULT_INDEX] : Global.LANG_TYPE.Jpn.ToString();
    }

    // 言語切り替えダイアログ
    private DialogBase _switchLanguageDialog;

    // 言語切り替えダイアログ生成
    public void CreateSwitchLanguageDialog(DialogBase dialog, bool isForceConfirmDialog, Action decideCallback, Action decideCallbackWhenSameChoice = null)
    {
        // This local is captured and used by both nested button callbacks below.
        SystemText systemText = Data.SystemText;

        // Kept so the text and voice selection dialogs can hide this dialog and later reopen it.
        _switchLanguageDialog = dialog;
        _switchLanguageDialog.SetSize(DialogBase.Size.M);
        _switchLanguageDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        _switchLanguageDialog.SetButtonText(systemText.Get("Common_0004"));
        _switchLanguageDialog.SetTitleLabel(systemText.Get("Dia_Language_003_Title"));

        // Cleared before refilling, so calling this again does not duplicate entries.
        _languageKeyList.Clear();
        _languageTextList.Clear();

        foreach (Global.LanguageProps props in Global.LanguagePropList)
        {
            _languageKeyList.Add(props.LangType);
            _languageTextList.Add(props.DisplayName);
        }

        // With nothing saved the text language is Jpn, and the voice language falls back to that
        // text language's default voice.
        _selectTextLanguage = Toolbox.SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
        _selectVoiceLanguage = Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", GetDefaultVoiceLanguage(_selectTextLanguage));

        //言語表示のラベルを変更
        UpdateSelectLanguageLabel();

        // If nothing changed and no confirmation is forced, the choice ends here with no save.
        // Otherwise a confirm dialog opens, and only its button writes the new settings.
        _switchLanguageDialog.SetButtonDelegate(() =>
        {
            // 言語の変更がない場合
            if (IsSameCurrentLanguage() && !isForceConfirmDialog)
            {
                // The first-set flag is written on this path and also after confirmation, so
                // either way the choice counts as made.
                Toolbox.SavedataManager.SetString("LANG_FIRST_SET", "1");
                decideCallbackWhenSameChoice?.Call();
            }
            // 言語の変更がある場合
            else
            {
                // 開くとき画面１、変更するとき画面２なのでその間の関数呼び出しでダイアログがかすむ対応
                DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
                dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

                dia.SetTitleLabel(systemText.Get("System_0040"));
                // The two display names fill the placeholders of the System_0041 text in order:
                // text language first, then voice language.
                string showPopupText = GetTextLanguageViewText(_selectTextLanguage);
                string showPopupVoiceText = GetVoiceLanguageViewText(_selectTextLanguage, _selectVoiceLanguage);
                dia.SetText(string.Format(systemText.Get("System_0041"), showPopupText, showPopupVoiceText));
                dia.SetButtonText(systemText.Get("Common_0004"));

                dia.SetButtonDelegate(() =>
                {
                    // The font type is derived from the newly chosen text language.
                    // CustomPreference is then given the value read back from save data.
                    Toolbox.SavedataManager.SetString("LANG_SETTING", _selectTextLanguage);
                    string fontLangType = Global.GetFontLangType(_selectTextLanguage);
                    Toolbox.SavedataManager.SetString("LANG_FONT", fontLangType);
                    CustomPreference.SetTextLanguage(Toolbox.SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString()));

                    Toolbox.SavedataManager.SetString("LANG_SOUND_SETTING", _selectVoiceLanguage);
                    CustomPreference.SetSoundLanguage(Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", Global.LANG_TYPE.Jpn.ToString()));

                    // The framework settings, resource path, Data and system text are
                    // re-initialised only after both languages have been stored and passed to
                    // CustomPreference.
                    Toolbox.SavedataManager.SetString("LANG_FIRST_SET", "1");
                    ToolboxGame.SetUp.InitFrameWorkSettings();
                    CustomPreference.createResourcePath();
                    Data.Initialize();
                    Data.SystemText.Initialize();

                    // 表記言語と音声言語が異なるなら字幕をONにする。
                    if (_selectTextLanguage != _selectVoiceLanguage)
                    {
                        // Subtitles follow the pair. Text Fre with voice Eng turns them on, while
                        // Eng with Eng turns them off.
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES, true);
                    }
                    else
                    {
                        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES, false);
                    }

                    // Runs only after the confirm dialog's button, never when the user backs out
                    // of the confirmation.
                    decideCallback?.Call();
                });
            }
        });
    }

    // 表記言語選択ダイアログ生成
    public void CreateSwitchTextLanguageDialog()
    {
        // Both exit callbacks below call ReOpen, so the host dialog comes back whether or not a
        // language was picked.
        _switchLanguageDialog.SetDisp(false);

        // FindIndex returns -1 when the saved key is not in LanguagePropList, and the drumroll
        // then starts at the first language.
        _currentTextIndex = _languageKeyList.FindIndex(k => k == _selectTextLanguage);
        if (_currentTextIndex == -1)
        {
            _currentTextIndex = DEFAULT_INDEX;
        }

        // While the drumroll scrolls, onSelectTextLanguage keeps _currentTextIndex up to date; the
        // index is only turned into a key when the button is pressed.
        DialogBase dia = UIManager.GetInstance().CreateDrumrollDialogClose(_languageTextList, _currentTextIndex, onSelectTextLanguage);

        SystemText systemText = Data.SystemText;
        dia.SetTitleLabel(systemText.Get("Dia_Language_001_Text_Title"));
        dia.SetButtonText(systemText.Get("Common_0004"));
        dia.ResetBackViewAlpha();   // 背景を暗くする機能出現

        dia.onPushButton1 = () =>
        {
            _selectTextLanguage = _languageKeyList[_currentTextIndex];
            // Changing the text language resets the voice choice to that language's default, so
            // picking Kor sets the voice to Kor.
            _selectVoiceLanguage = GetDefaultVoiceLanguage(_selectTextLanguage);

            UpdateSelectLanguageLabel();
            _switchLanguageDialog.ReOpen(true);
            dia.InactiveBackView(); // 背景を明るくする機能出現
        };

        // Closing without selecting leaves both pending languages as they were.
        dia.onCloseWithoutSelect = () =>
        {
            _switchLanguageDialog.ReOpen(true);
            dia.InactiveBackView(); // 背景を明るくする機能出現
        };
    }
    private void onSelectTextLanguage(int index)
    {
        _currentTextIndex = index;
    }

    // 音声言語選択ダイアログ生成
    public void CreateSwitchVoiceLanguageDialog()
    {
        _switchLanguageDialog.SetDisp(false);

        // _selectTextLanguage must be a key of _dictTableVoiceLanguage. For Fre the row is [Eng,
        // Jpn] and the drumroll shows these two.
        string[] voiceKeys = _dictTableVoiceLanguage[_selectTextLanguage];

        // Starts at the first entry and moves to the entry equal to the current voice. For Fre
        // with voice Jpn the index becomes 1.
        _currentVoiceIndex = DEFAULT_INDEX;
        _languageTextListVoice.Clear();

        for(int loop = 0; loop < voiceKeys.Length; loop++)
        {
            string currentKey = voiceKeys[loop];
            _languageTextListVoice.Add(GetVoiceLanguageViewText(_selectTextLanguage, currentKey));

            if (_selectVoiceLanguage == currentKey)
            {
                _currentVoiceIndex = loop;
            }
        }

        DialogBase dia = UIManager.GetInstance().CreateDrumrollDialogClose(_languageTextListVoice, _currentVoiceIndex, onSelectVoiceLanguage);

        SystemText systemText = Data.SystemText;
        dia.SetTitleLabel(systemText.Get("Dia_Language_002_Voice_Title"));
        dia.SetButtonText(systemText.Get("Common_0004"));
        dia.ResetBackViewAlpha();   // 背景を暗くする機能出現

        dia.onPushButton1 = () =>
        {
            // The display list was built in the same order as this row, so the drumroll index maps
            // straight back to a voice key.
            _selectVoiceLanguage = _dictTableVoiceLanguage[_selectTextLanguage][_currentVoiceIndex];

            UpdateSelectLanguageLabel();
            _switchLanguageDialog.ReOpen(true);
            dia.InactiveBackView(); // 背景を明るくする機能出現
        };

        dia.onCloseWithoutSelect = () =>
        {
            _switchLanguageDialog.ReOpen(true);
            dia.InactiveBackView(); // 背景を明るくする機能出現
        };
    }

    private void onSelectVoiceLanguage(int index)
    {
        _currentVoiceIndex = index;
    }

    // 選択した語が更新された際に表示するラベルを更新
    private void UpdateSelectLanguageLabel()
    {
        // Both labels use the same lookups as the confirm dialog text.
        _labelSelectTextLanguage.text = GetTextLanguageViewText(_selectTextLanguage);
        _labelSelectVoiceLanguage.text = GetVoiceLanguageViewText(_selectTextLanguage, _selectVoiceLanguage);
    }

    // 表記言語名を取得する
    private string GetTextLanguageViewText(string key)
    {
        string result = string.Empty;

        // An unsupported key yields an empty label.
        if (Global.IsSupportedLanguageType(key))
        {
            result = Global.GetDisplayLanguage(key);
        }

        return result;
    }

    // 音声言語名を取得する
    private string GetVoiceLanguageViewText(string textKey, string voiceKey)
    {
        string result = string.Empty;

        // Both levels must exist. Chs with Eng gives an empty string because the Chs row only
        // holds Jpn.
        if (_dictTableVoiceLanguageViewText.ContainsKey(textKey) && _dictTableVoiceLanguageViewText[textKey].ContainsKey(voiceKey))
        {
            result = Data.SystemText.Get(_dictTableVoiceLanguageViewText[textKey][voiceKey]);
        }

        return result;
    }

    /// <summary>
    /// Both saved values default to Jpn. With nothing saved, the dialog starts at Jpn/Jpn (text
    /// default Jpn, whose default voice is Jpn), so the two compare equal.
    /// </summary>
    private bool IsSameCurrentLanguage()
    {
        string currentLanguage = Toolbox.SavedataManager.GetString("LANG_SETTING", Global.LANG_TYPE.Jpn.ToString());
        string currentSoundLanguage = Toolbox.SavedataManager.GetString("LANG_SOUND_SETTING", Global.LANG_TYPE.Jpn.ToString());

        if (_selectTextLanguage == currentLanguage && _selectVoiceLanguage == currentSoundLanguage)
        {
            return true;
        }

        return false;
    }
}
