/*
 * Builds and maintains a scrollable NGUI table of keyword rows, where each row has a title and an
 * explanation, for battle dialogs. Keywords are pulled from skill text wrapped in the
 * underline-colour or bold BBCode tags. Each keyword is looked up in Data.Master.BattleKeyWordDic.
 * If its explanation embeds [card]id[/card] tags, the explanation is replaced by generated
 * summaries of those cards. Rows are cloned from the SkillInfo template under _table and kept in
 * SkillInfoList, whose order RemoveKeyWord relies on. SetKeywordInfos, SetBuffInfos and
 * RemoveKeyWord start the RepositionTable coroutine themselves; the AddKeywordInfo overloads do
 * not, so direct callers must reposition afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View;
using static Wizard.Data;

public class BattleKeywordInfoListMgr : MonoBehaviour
{
    [SerializeField]
    public UIScrollView ScrollView;
    [SerializeField]
    NguiObjs SkillInfo;
    [SerializeField]
    public UITable _table;

    System.Action ResetTableFinishAction;
    /// <summary>
    /// Rows in insertion order. Each row's GameObject is named after the list count at the time it
    /// was created, and those names are not renumbered when a row is removed.
    /// </summary>
    IList<NguiObjs> SkillInfoList = new List<NguiObjs>();

    const string KEYWORD = "KEYWORD";

    /// <summary>
    /// Indexes into NguiObjs.labels: 0 is the keyword title label and 1 is the description label.
    /// </summary>
    const int LABEL_KEYWORD = 0;
    const int LABEL_DESC = 1;
    const int LINE_SPRITE = 0;
    /// <summary>
    /// PADDING_OBJECT is the object that the class-effect branch of AddKeywordInfo appends to objs
    /// after the LINE_SPRITE entry.
    /// </summary>
    const int PADDING_OBJECT = 1;

    /// <summary>
    /// Extra vertical gap placed between the bottom of a description label and its divider line.
    /// </summary>
    const int LINE_SPRITE_OFFSET = -12;

    const int CLASS_EFFECT_TABLE_PADDING_Y = 30;
    const int CLASS_EFFECT_FONT_SIZE = 21;

    /// <summary>
    /// The lazy .*? captures each tagged run separately. For example, "[b]Foo[/b] and [b]Bar[/b]"
    /// yields Foo and then Bar instead of one span.
    /// </summary>
    static readonly string[] KEYWORD_PATTERNS = new string[]
    {
        @"\[u\]\[ffcd45\](?<KEYWORD>.*?)\[-\]\[/u\]",      // [u][ffcd45]で書かれた語句
        @"\[b\](?<KEYWORD>.*?)\[/b\]",                      // [b]で書かれた語句
    };

    /// <summary>
    /// Matches a count placeholder such as "&lt;&lt;{me.hand_self.count}+3??&gt;&gt;" with a single
    /// digit. Its unescaped dots match any character.
    /// </summary>
    static readonly string KEYWORD_TITLE_REMOVE_PATTERN = "<<\\{me.hand_self.count\\}\\+\\d\\?\\?>>";

    public static IList<string> GetKeywords(CardParameter cardParameter)
    {
        // The two texts are joined with no separator, so duplicates are removed across normal and
        // evolved skill text together.
        string skillDescription = cardParameter.SkillDescription + cardParameter.EvoSkillDescription;
        return GetKeywords(skillDescription);
    }

    /// <summary>
    /// Results are grouped by pattern: all underline-colour matches come first, then bold ones.
    /// Duplicates are dropped by exact, case-sensitive comparison. Text with no tags gives an empty
    /// list.
    /// </summary>
    public static IList<string> GetKeywords(string skillDescription)
    {
        List<string> keywords = new List<string>();

        for (int i = 0; i < KEYWORD_PATTERNS.Length; i++)
        {
            MatchCollection matches = Regex.Matches(skillDescription, KEYWORD_PATTERNS[i]);

            foreach (Match match in matches)
            {
                string keyword = match.Groups[KEYWORD].Value;

                if (!keywords.Contains(keyword))
                {
                    keywords.Add(keyword);
                }
            }
        }

        return keywords;
    }


    /// <summary>
    /// Words not found in the dictionary are skipped. Deduplication uses the resolved dictionary
    /// title instead of the input word, because GetKeywordData can map differently cased inputs to
    /// the same title. The table is repositioned once after all rows are added.
    /// </summary>
    public void SetKeywordInfos(IList<string> currentWords, CardMaster.UseType cardMasterUseType)
    {
        List<string> containsKeyWords = new List<string>();

        for (int i = 0; i < currentWords.Count; i++)
        {
            string keywordTitle = string.Empty;
            string skillinfo = string.Empty;

            if (GetKeywordData(currentWords[i], cardMasterUseType, out keywordTitle, out skillinfo))
            {
                if (containsKeyWords.Contains(keywordTitle))
                {
                    continue;
                }

                AddKeywordInfo(keywordTitle, skillinfo, LabelDefine.TEXT_COLOR_KEYWORD, cardMasterUseType);
                containsKeyWords.Add(keywordTitle);
            }
        }
        StartCoroutine(RepositionTable());
    }

    /// <summary>
    /// baseCardID and buff are parallel lists, so buff needs at least as many entries as
    /// baseCardID. A card with a null or empty name gets the generic BattleLog_0097 text as its
    /// title.
    /// </summary>
    public void SetBuffInfos(List<int> baseCardID, List<string> buff)
    {
        string cardName = string.Empty;
        for (int i = 0; i < baseCardID.Count; i++)
        {
            if (CardMaster.GetInstanceForBattle().GetCardParameterFromId(baseCardID[i]).CardName == null ||
                CardMaster.GetInstanceForBattle().GetCardParameterFromId(baseCardID[i]).CardName == string.Empty)
            {
                cardName = Data.SystemText.Get("BattleLog_0097");//「とある{0}」
            }
            else
            {
                cardName = CardMaster.GetInstanceForBattle().GetCardParameterFromId(baseCardID[i]).CardName;
            }
            AddKeywordInfo(cardName, buff[i], LabelDefine.TEXT_COLOR_NORMAL, CardMaster.BatttleCardMasterUseType);
        }
        StartCoroutine(RepositionTable());
    }

    /// <summary>
    /// Resumes on the next frame, then lays out the table, sets the vertical scrollbar to 0, resets
    /// the scroll position and invokes the optional callback from SetResetTableFinishAction.
    /// </summary>
    public IEnumerator RepositionTable()
    {
        yield return null;
        _table.Reposition();
        ScrollView.verticalScrollBar.value = 0;
        ScrollView.ResetPosition();

        if (ResetTableFinishAction != null)
        {
            ResetTableFinishAction();
        }
    }


    /// <summary>
    /// Clones the template row, fills in the title and wrapped description, and appends it to
    /// SkillInfoList. With isClassEffect, the row also gets a larger font, an invisible top padding
    /// sprite, click colliders on both labels and manual positioning. With isKeyWordDisp false, the
    /// row becomes a continuation of the previous one: its title is hidden and the previous row's
    /// divider is turned off, which needs at least one earlier row.
    /// </summary>
    public void AddKeywordInfo(
          string keyword
        , string desc
        , Color32 keywordColor
        , CardMaster.UseType _cardMasterUseType
        , bool isClassEffect = false
        , System.Action onClickCardName = null
        , bool isKeyWordDisp = true)
    {
        NguiObjs SkillInfoInstance = Instantiate(SkillInfo) as NguiObjs;

        // Strips the count placeholder from the title, so "Foo<<{me.hand_self.count}+2??>>"
        // becomes "Foo".
        keyword = Regex.Replace(keyword, KEYWORD_TITLE_REMOVE_PATTERN, string.Empty);

        if (isClassEffect)
        {
            SkillInfoInstance.labels[LABEL_KEYWORD].fontSize = CLASS_EFFECT_FONT_SIZE;
            SkillInfoInstance.labels[LABEL_DESC].fontSize = CLASS_EFFECT_FONT_SIZE;
        }

        SkillInfoInstance.transform.parent = _table.transform;
        SkillInfoInstance.labels[LABEL_KEYWORD].text = keyword;
        SkillInfoInstance.labels[LABEL_KEYWORD].color = keywordColor;

        SkillInfoInstance.labels[LABEL_DESC].SetWrapText(desc);

        SkillInfoInstance.transform.localScale = new Vector3(1, 1, 1);
        SkillInfoInstance.gameObject.name = SkillInfoList.Count.ToString();
        SkillInfoInstance.gameObject.SetActive(true);

        if (isClassEffect)
        {
            GameObject paddingObject = new GameObject("paddingObject");
            paddingObject.transform.SetParent(SkillInfoInstance.labels[LABEL_KEYWORD].gameObject.transform);
            paddingObject.transform.localPosition = Vector3.zero;
            paddingObject.transform.localScale = Vector3.one;

            UISprite paddingSprite = paddingObject.AddComponent<UISprite>();
            paddingSprite.alpha = 0;
            paddingSprite.height = CLASS_EFFECT_TABLE_PADDING_Y;
            // Centres the padding sprite horizontally under the keyword label and leaves its y
            // unchanged.
            paddingSprite.transform.localPosition = new Vector3(SkillInfoInstance.labels[LABEL_KEYWORD].width / 2, paddingObject.transform.localPosition.y);

            SkillInfoInstance.objs.Add(paddingObject);            
            // The first row gets no top padding. RemoveKeyWord keeps this true for whichever row
            // becomes first.
            if (SkillInfoList.Count == 0) paddingObject.SetActive(false);


            // 二つ目の語句のコライダー設定
            BoxCollider box2 = SkillInfoInstance.labels[LABEL_DESC].gameObject.AddComponent<BoxCollider>();
            box2.size = new Vector3(SkillInfoInstance.labels[LABEL_DESC].width, SkillInfoInstance.labels[LABEL_DESC].height);
            // The centre at (width/2, -height/2) makes the box extend right and down from the
            // label's origin. A 300×60 label gives centre (150, -30).
            box2.center = new Vector3(SkillInfoInstance.labels[LABEL_DESC].width / 2, - SkillInfoInstance.labels[LABEL_DESC].height / 2);

            // Keywords are read once from the description text at creation. Clicking the
            // description opens a class effect panel for them, or calls onClickCardName when the
            // text has none.
            List<string> skillNameList = BattlePlayerView.GetKeyWordList(SkillInfoInstance.labels[LABEL_DESC].text);
            UIEventListener.Get(SkillInfoInstance.labels[LABEL_DESC].gameObject).onClick += (GameObject clickObject)
                => 
                {  
                    if (skillNameList.Count == 0) 
                    {
                        onClickCardName();
                    }
                    else 
                    {
                        BattlePlayerView.CreateClassEffectPanel(skillNameList, _cardMasterUseType); 
                    }
                };
            BattlePlayerView.SetKeyWordColor(SkillInfoInstance.labels[LABEL_DESC].gameObject);



            // 一つ目の語句も同様
            BoxCollider box1 = SkillInfoInstance.labels[LABEL_KEYWORD].gameObject.AddComponent<BoxCollider>();
            box1.size = new Vector3(SkillInfoInstance.labels[LABEL_KEYWORD].width, SkillInfoInstance.labels[LABEL_KEYWORD].height);
            box1.center = new Vector3(SkillInfoInstance.labels[LABEL_KEYWORD].width / 2, -SkillInfoInstance.labels[LABEL_KEYWORD].height / 2);

            BattlePlayerView.SetLabelColorEvent(SkillInfoInstance.labels[LABEL_KEYWORD].gameObject, null);
            UIEventListener.Get(SkillInfoInstance.labels[LABEL_KEYWORD].gameObject).onClick += (GameObject clickObject) => onClickCardName();

            if (!isKeyWordDisp)
            {
                SkillInfoInstance.labels[LABEL_KEYWORD].gameObject.SetActive(false);
                SkillInfoInstance.labels[LABEL_DESC].transform.localPosition = new Vector3(SkillInfoInstance.labels[LABEL_DESC].transform.localPosition.x, SkillInfoInstance.labels[LABEL_KEYWORD].transform.localPosition.y); // ここ位置合わせ
                // SkillInfoList does not yet contain this row, so the last entry is the previous
                // row; its divider is hidden so the two rows read as one block.
                SkillInfoList[SkillInfoList.Count - 1].objs[LINE_SPRITE].SetActive(false);
            }


            // Lets a drag that starts on a clickable label still scroll the list.
            box1.gameObject.AddComponent<UIDragScrollView>().scrollView = ScrollView;
            box2.gameObject.AddComponent<UIDragScrollView>().scrollView = ScrollView;

            UILabel label = SkillInfoInstance.labels[LABEL_DESC];
            // Anchors are cleared so anchor updates do not overwrite the manual positions set here
            // and in RemoveKeyWord.
            label.topAnchor.target = null;
            label.bottomAnchor.target = null;
            label.leftAnchor.target = null;
            label.rightAnchor.target = null;

            var line = SkillInfoInstance.objs[LINE_SPRITE].GetComponent<UISprite>();
            line.topAnchor.target = null;
            line.bottomAnchor.target = null;
            line.leftAnchor.target = null;
            line.rightAnchor.target = null;
            // Places the divider below the description. A label at y -40 with height 60 puts the
            // line at -40 - 60 - 12 = -112.
            line.transform.localPosition = new Vector3(line.transform.localPosition.x, label.transform.localPosition.y - label.height + LINE_SPRITE_OFFSET);
        }
        
        SkillInfoList.Add(SkillInfoInstance);
    }


    /// <summary>
    /// Keeps continuation rows consistent when a row is removed. The keyword visibility is read
    /// before Destroy. All index arithmetic below uses positions from before the RemoveAt call.
    /// </summary>
    public void RemoveKeyWord(int index)
    {
        bool isKeywordDisp = SkillInfoList[index].labels[LABEL_KEYWORD].gameObject.activeSelf;

        Destroy(SkillInfoList[index].gameObject);

        // 消した次のタグがキーワードなしのタグだった場合
        if (SkillInfoList.Count > index + 1)
        {
            // The next row is a continuation with a hidden title. If the removed row showed its
            // title, the next row's title is shown again so that row becomes the header. Its
            // description and divider are then re-laid out.
            if (SkillInfoList[index + 1].labels[LABEL_KEYWORD].gameObject.activeSelf == false)
            {

                var pos = SkillInfoList[index + 1].labels[LABEL_DESC].transform.localPosition;

                if (isKeywordDisp == true)
                {
                    SkillInfoList[index + 1].labels[LABEL_KEYWORD].gameObject.SetActive(true);
                }

                SkillInfoList[index + 1].labels[LABEL_DESC].transform.localPosition = new Vector3(pos.x, SkillInfoList[index + 1].labels[LABEL_KEYWORD].transform.localPosition.y - SkillInfoList[index + 1].labels[LABEL_KEYWORD].height);
                // The divider y is -72 minus the description height minus 12, so a 60-high
                // description gives -144.
                SkillInfoList[index + 1].objs[LINE_SPRITE].transform.localPosition = new Vector3(SkillInfoList[index + 1].objs[LINE_SPRITE].transform.localPosition.x, (- 72 - SkillInfoList[index + 1].labels[LABEL_DESC].height + LINE_SPRITE_OFFSET));

            }
        }
        // 消そうとしたタグが一つ目以外で、
        else if (index - 1 > 0)
        {
            bool isPrevKeywordDisp = false;
            bool isNextKeywordDisp = false;

            if (SkillInfoList[index - 1].labels[LABEL_KEYWORD].gameObject.activeSelf == true)
            {
                isPrevKeywordDisp = true;


                if ((index + 1) < SkillInfoList.Count)
                {
                    if (SkillInfoList[index + 1].labels[LABEL_KEYWORD].gameObject.activeSelf == false)
                    {
                        isNextKeywordDisp = true;
                    }
                }
            }


            if (isPrevKeywordDisp == true && isNextKeywordDisp == false)
            {
                SkillInfoList[index - 1].objs[LINE_SPRITE].SetActive(true);
            }
        }

        SkillInfoList.RemoveAt(index);

        if(SkillInfoList.Count != 0)
        {
            // Whichever row is now first loses its top padding. This relies on that row having the
            // padding object added by the class-effect path.
            SkillInfoList[0].objs[PADDING_OBJECT].SetActive(false);
        }

        // Unity cannot start coroutines on an inactive GameObject, so layout is skipped while the
        // list is hidden.
        if(gameObject.activeInHierarchy)
            StartCoroutine(RepositionTable());
    }

    /// <summary>
    /// Simpler row without class-effect handling or title stripping. Every child UIRect refreshes
    /// its anchors so widgets anchored to the labels fit the new text. The card parameter is not
    /// read here.
    /// </summary>
    public void AddKeywordInfo(BattleCardBase card, string keyword, string desc, Color32 keywordColor)
    {
        NguiObjs SkillInfoInstance = Instantiate(SkillInfo) as NguiObjs;
        SkillInfoInstance.transform.parent = _table.transform;

        SkillInfoInstance.labels[LABEL_KEYWORD].text = keyword;
        SkillInfoInstance.labels[LABEL_KEYWORD].color = keywordColor;

        SkillInfoInstance.labels[LABEL_DESC].SetWrapText(desc);

        SkillInfoInstance.transform.localScale = new Vector3(1, 1, 1);

        SkillInfoInstance.gameObject.name = SkillInfoList.Count.ToString();
        SkillInfoInstance.gameObject.SetActive(true);

        UIRect[] allRect = SkillInfoInstance.gameObject.GetComponentsInChildren<UIRect>();

        foreach (UIRect rect in allRect)
            rect.ResetAndUpdateAnchors();

        SkillInfoList.Add(SkillInfoInstance);
    }

    /// <summary>
    /// Anchors the scroll panel inside the dialog: the top sits 10 below the title line; the bottom
    /// and left are inset 25 from the window sprite; and the right sits 25 in from the window's
    /// right edge (relative 1). The window sprite must already have a UIDragScrollView.
    /// </summary>
    public void SetScrollView(DialogBase dia)
    {
        UIPanel panel = ScrollView.GetComponent<UIPanel>();

        GameObject WindowSprite = dia.WindowSprite.gameObject;
        GameObject titleLine = dia.titleLine.gameObject;
        #region Anchor設定
        panel.topAnchor.target = titleLine.transform;
        panel.topAnchor.relative = 0;
        panel.topAnchor.absolute = -10;

        panel.bottomAnchor.target = WindowSprite.transform;
        panel.bottomAnchor.relative = 0;
        panel.bottomAnchor.absolute = 25;

        panel.leftAnchor.target = WindowSprite.transform;
        panel.leftAnchor.relative = 0;
        panel.leftAnchor.absolute = 25;


        panel.rightAnchor.target = WindowSprite.transform;
        panel.rightAnchor.relative = 1;
        panel.rightAnchor.absolute = -25;
        #endregion Anchor設定

        #region コライダー設定
        UIDragScrollView dragScrollView = WindowSprite.GetComponent<UIDragScrollView>();
        dragScrollView.scrollView = ScrollView;
        #endregion

        // ここで更新しないとスクロールバー表示されない対応
        panel.UpdateAnchors();
    }

    /// <summary>
    /// Returns false, with empty outputs, for words that are not exact dictionary keys. Otherwise
    /// the title is the first key, in dictionary enumeration order, that matches
    /// case-insensitively. When the explanation contains card tags, it is rebuilt from card
    /// summaries, and every card after the first is preceded by a header line carrying that card's
    /// name. Trim removes the trailing newline left by GetCardDescText.
    /// </summary>
    private bool GetKeywordData(string skill, CardMaster.UseType cardMasterUseType, out string keywordTitle, out string skillinfo)
    {
        keywordTitle = string.Empty;
        skillinfo = string.Empty;

        if (Data.Master.BattleKeyWordDic.ContainsKey(skill))
        {
            string skillToLower = skill.ToLower();
            KeyValuePair<string, string> keywordData = Data.Master.BattleKeyWordDic.First((data) => { return data.Key.ToLower() == skillToLower; });

            keywordTitle = keywordData.Key;
            skillinfo = keywordData.Value;

            List<int> cardIds = GetCardIdsInDesc(skillinfo);
            if (cardIds.Count > 0)
            {
                skillinfo = string.Empty;

                for (int j = 0; j < cardIds.Count; j++)
                {
                    CardParameter cardParameter = CardMaster.GetInstance(cardMasterUseType).GetCardParameterFromId(cardIds[j]);

                    if (j > 0)
                    {
                        skillinfo += "\n";
                        skillinfo += Data.SystemText.Get("Card_0198_BattleKeyWord_01", new string[] { cardParameter.CardName });
                        skillinfo += "\n";
                    }

                    skillinfo += GetCardDescText(cardParameter);
                }
            }

            skillinfo = skillinfo.Trim();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Each line ends with "\n". The first line gives cost, clan and type, plus the tribe unless
    /// TribeName is "ALL". NORMAL and EVOLUTION cards then list stats, skill text, a separator
    /// line, evolved stats and evolved skill text, and skip either skill line when its text is
    /// empty. Every other type adds only its skill text.
    /// </summary>
    public static string GetCardDescText(CardParameter param)
    {
        string desc = string.Empty;

        string clan = GameMgr.GetIns().GetDataMgr().GetClanNameByKey((int)param.Clan);
        string cardType = CardBasePrm.GetCardTypeName(param.CharType);

        if (param.TribeName == "ALL")
        {
            desc = Data.SystemText.Get("Card_0199_BattleKeyWord_02", new string[] { param.Cost.ToString(), clan, cardType }) + "\n";

        }
        else
        {
            desc = Data.SystemText.Get("Card_0200_BattleKeyWord_03", new string[] { param.Cost.ToString(), clan, param.TribeName, cardType }) + "\n";
        }

        if (param.CharType == CardBasePrm.CharaType.NORMAL || param.CharType == CardBasePrm.CharaType.EVOLUTION)
        {
            desc = desc + Data.SystemText.Get("Card_0201_BattleKeyWord_04", new string[] { param.Atk.ToString(), param.Life.ToString() }) + "\n";
            if (param.ConvertedSkillDescription != String.Empty)
            {
                desc = desc + ConvertKeywordsInText(param.ConvertedSkillDescription) + "\n";
            }

            desc = desc + Data.SystemText.Get("Card_0202_BattleKeyWord_05") + "\n";

            desc = desc + Data.SystemText.Get("Card_0201_BattleKeyWord_04", new string[] { param.EvoAtk.ToString(), param.EvoLife.ToString() }) + "\n";
            if (param.ConvertedEvoSkillDescription != String.Empty)
            {
                desc = desc + ConvertKeywordsInText(param.ConvertedEvoSkillDescription) + "\n";
            }
        }
        else
        {
            desc = desc + ConvertKeywordsInText(param.ConvertedSkillDescription) + "\n";
        }

        return desc;
    }

    /// <summary>
    /// Replaces each tagged keyword that exists in the dictionary with its plain name. If that
    /// keyword's explanation references cards, the name is wrapped in the Card_0203 text instead.
    /// The remaining BBCode is then stripped, which also removes the tags around keywords not found
    /// in the dictionary.
    /// </summary>
    static string ConvertKeywordsInText(string skilldisc)
    {
        List<string> pattern = new List<string>();
        List<string> keyword = new List<string>();

        for (int i = 0; i < KEYWORD_PATTERNS.Length; i++)
        {
            MatchCollection matches = Regex.Matches(skilldisc, KEYWORD_PATTERNS[i]);

            foreach (Match match in matches)
            {
                // The whole match is escaped so the later Regex.Replace removes the literal tagged
                // text. pattern and keyword stay parallel because both are added only after the
                // duplicate and dictionary checks.
                string tempPattern = Regex.Escape(match.Value);

                if (pattern.Contains(tempPattern))
                {
                    continue;
                }

                string tempKeyOrg = match.Groups[KEYWORD].Value;

                if (!Data.Master.BattleKeyWordDic.ContainsKey(tempKeyOrg))
                {
                    continue;
                }

                List<int> cardIds = GetCardIdsInDesc(Wizard.Data.Master.BattleKeyWordDic[tempKeyOrg]);

                pattern.Add(tempPattern);

                if (cardIds.Count > 0)
                {
                    keyword.Add(Data.SystemText.Get("Card_0203_BattleKeyWord_06", new string[] { tempKeyOrg }));
                }
                else
                {
                    keyword.Add(tempKeyOrg);
                }
            }
        }

        for (int i = 0; i < pattern.Count; i++)
        {
            skilldisc = Regex.Replace(skilldisc, pattern[i], keyword[i]);
        }

        return Global.ConvertToWithoutBBCode(skilldisc);
    }

    /// <summary>
    /// Returns distinct ids in order of first appearance, so
    /// "[card]100[/card][card]200[/card][card]100[/card]" gives [100, 200]. int.Parse throws
    /// FormatException when a tag's content is not an integer.
    /// </summary>
    public static List<int> GetCardIdsInDesc(string desc)
    {
        const string PATTERN = @"\[card\](?<" + KEYWORD + @">.*?)\[/card\]";
        List<int> cardIds = new List<int>();

        MatchCollection matches1 = Regex.Matches(desc, PATTERN);

        foreach (Match match in matches1)
        {
            int cardId = int.Parse(match.Groups[KEYWORD].Value);
            if (!cardIds.Contains(cardId))
            {
                cardIds.Add(cardId);
            }
        }
        return cardIds;
    }

    /// <summary>
    /// Titles follow row order and include rows whose title label is hidden.
    /// </summary>
    public List<string> GetKeyWordNameList()
    {
        List<string> keyWordNameList = new List<string>(SkillInfoList.Count);
        for (int i = 0; i < SkillInfoList.Count; i++)
        {
            keyWordNameList.Add(SkillInfoList[i].labels[LABEL_KEYWORD].text);
        }
        return keyWordNameList;
    }

    /// <summary>
    /// Returns the live list, so changes made through it affect this manager's rows.
    /// </summary>
    public IList<NguiObjs> GetSkillInfoList()
    {
        return SkillInfoList;
    }

    public float GetScrollViewSizeY()
    {
        return ScrollView.GetComponent<UIPanel>().GetViewSize().y;
    }

    public void SetResetTableFinishAction(System.Action inAction)
    {
        ResetTableFinishAction = inAction;
    }

    /// <summary>
    /// Uses the same scrollbar value scale as the 0 that RepositionTable applies.
    /// </summary>
    public void SetKeyWordFocus(float inScrollBarValue)
    {
        ScrollView.verticalScrollBar.value = inScrollBarValue;
    }
}
