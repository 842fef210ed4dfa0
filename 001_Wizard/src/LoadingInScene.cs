/*
 * Runs a loading overlay that fades itself in and out and animates a "loading" label with cycling
 * dots. FadeIn starts a panel fade and, when the black background is used, a coroutine that fills
 * the text area: outside battle it shows a random tip, and in battle it shows a random card with a
 * generated edge mask. FadeOut tweens the panel away and schedules HideObj after 0.5 s. HideObj
 * stops the label animation, destroys the mask texture, releases the loaded asset group and
 * deactivates the object. A later FadeIn cancels any pending HideObj so an earlier fade-out cannot
 * hide the overlay again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Cute;

public class LoadingInScene : MonoBehaviour
{
    [SerializeField]
    private UILabel LoadingLabel;
    [SerializeField]
    private UIAnchor Anchor;
    [SerializeField]
    private LoadingBase Progress;
    /// <summary>
    /// Picks which system text the animated label shows when no override text was given to FadeIn.
    /// </summary>
    [SerializeField]
    private bool Matching;
    [SerializeField]
    private bool Battle;
    /// <summary>
    /// Anchor and Progress are shown in opposite states: when this is true Progress is at alpha 1
    /// and Anchor at 0, and the reverse when false.
    /// </summary>
    [SerializeField]
    private bool ShowProgress;
    /// <summary>
    /// labels[0] and labels[1] take the title and body text, and textures[0] shows the card image
    /// in battle.
    /// </summary>
    [SerializeField]
    private NguiObjs LoadingTextObj;

    /// <summary>
    /// When assigned, the cycling dots are written here; otherwise they are appended to
    /// LoadingLabel.
    /// </summary>
    [SerializeField]
    private UILabel LoadingCountLabel;

    /// <summary>
    /// When true, both labels are blanked on every animation tick after the text has been written,
    /// so no loading text stays visible.
    /// </summary>
    [SerializeField]
    private bool notText;

    [SerializeField]
    private UITexture BGTexture;

    /// <summary>
    /// Counts 1, 2, 3, 0 and repeats; it is the number of dots drawn on the current tick.
    /// </summary>
    private int DotCnt;

    /// <summary>
    /// Handle of the running label animation; FadeIn starts a new one only while this is null, and
    /// HideObj stops it and sets it back to null.
    /// </summary>
    private Coroutine coroutine;

    /// <summary>
    /// Set false by FadeInAndLoad and true by FadeOut.
    /// </summary>
    public bool IsFadeout
    {
        get;
        set;
    }

    public LoadingBase ProgressObj
    {
        get { return Progress; }
    }

    public bool IsMatching
    {
        get { return this.Matching; }
        set { this.Matching = value; }
    }

    /// <summary>
    /// With immediate the sprite alphas are written at once; otherwise they are tweened over 0.5 s.
    /// Anchor always gets 1 minus the Progress alpha, so exactly one of the two is faded in.
    /// </summary>
    public void SetShowProgress(bool enable, bool immediate = false)
    {
        ShowProgress = enable;
        float alpha = enable ? 1.0f : 0.0f;
        if (immediate)
        {
            if (Anchor)
            {
                UISprite sprite = Anchor.GetComponent<UISprite>();
                if (sprite)
                {
                    sprite.alpha = 1.0f - alpha;
                }
            }
            if (Progress)
            {
                UISprite sprite = Progress.GetComponent<UISprite>();
                if (sprite)
                {
                    sprite.alpha = alpha;
                }
            }
        }
        else
        {
            if (Anchor)
            {
                TweenAlpha.Begin(Anchor.gameObject, 0.5f, 1.0f - alpha);
            }
            if (Progress)
            {
                TweenAlpha.Begin(Progress.gameObject, 0.5f, alpha);
            }
        }
    }

    /// <summary>
    /// Zero-duration tweens apply the serialized ShowProgress state at once without animating it.
    /// </summary>
    void Start()
    {
        IsFadeout = false;
        DotCnt = 0;

        float alpha = ShowProgress ? 1.0f : 0.0f;
        if (Anchor)
        {
            TweenAlpha.Begin(Anchor.gameObject, 0.0f, 1.0f - alpha);
        }
        if (Progress)
        {
            TweenAlpha.Begin(Progress.gameObject, 0.0f, alpha);
        }
    }

    private const string LOAD_TITLE = "Load_Title";

    private const string LOAD_DESC = "Load_Desc";

    public const int LOADING_TIPS_INDEX_MIN = 1;

    /// <summary>
    /// Caches the number of "Load_Title" entries. A count of 0 is never cached, so it is queried
    /// again on each read.
    /// </summary>
    private static int loadingTipsIndexMax = 0;

    public static int LoadingTipsIndexMax
    {
        get
        {
            if(0 == loadingTipsIndexMax)
            {
                loadingTipsIndexMax = Data.SystemText.Count(LOAD_TITLE);
            }
            return loadingTipsIndexMax;
        }
    }
    
    /// <summary>
    /// Coroutine that fills LoadingTextObj. Outside battle it ends right after setting the tip
    /// text. In battle it picks a card, builds the mask texture, loads the card texture and shared
    /// material asynchronously, and binds both to textures[0]; the results go to cardMask and
    /// resourcePathList for HideObj to release.
    /// </summary>
    private IEnumerator SetLoadingText()
    {
        if (!Battle)
        {
            // バトル以外ではTipsを表示
            int tipsIndex = UnityEngine.Random.Range(LOADING_TIPS_INDEX_MIN, LoadingTipsIndexMax + 1);
            // The integer Random.Range excludes its maximum, so the +1 makes LoadingTipsIndexMax
            // reachable. The "0000" format zero-pads the index, e.g. 7 gives the key
            // "Load_Title0007".
            LoadingTextObj.labels[0].SetWrapText(Data.SystemText.Get(string.Format("{0}{1}", LOAD_TITLE, tipsIndex.ToString("0000"))));
            LoadingTextObj.labels[1].SetWrapText(Data.SystemText.Get(string.Format("{0}{1}", LOAD_DESC, tipsIndex.ToString("0000"))));
            yield break;
        }

        // ロード画面に表示するカードをランダムに選ぶ
        List<int> allCardIdList = CardMaster.GetInstanceForBattle().GetAllCardIds();
        int listMaxIndex = allCardIdList.Count;
        int cardId = 0;
        CardParameter cardParam = null;
        ResourcesManager.AssetLoadPathType loadPath = ResourcesManager.AssetLoadPathType.UnitCardTextures;

        while (true)
        {
            // Exclusive upper bound, so every index from 0 to Count - 1 can be drawn.
            cardId = allCardIdList[UnityEngine.Random.Range(0, listMaxIndex)];

            // トークンは選ばないようにする
            if (cardId != CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId).ResourceCardId)
            {
                continue;
            }

            // When tutorial_step is anything other than 100, the randomly drawn card is replaced
            // by one of a fixed set of ids.
            if (Data.Load.data.user_tutorial.tutorial_step != 100)
            {
                // Range(0, 10) yields 0 to 9; 0 has no case and takes the default id, so each of
                // the ten ids has the same chance.
                switch (UnityEngine.Random.Range(0, 10))
                {
                    // チュートリアル中の場合
                    case 1:
                        cardId = 101111070; // 全体バフのカード
                        break;
                    case 2:
                        cardId = 101011010; // 火力が低いもの
                        break;
                    case 3:
                        cardId = 100011030; // 死亡遊戯のアリス
                        break;
                    case 4:
                        cardId = 101121020; // エルミナ
                        break;
                    case 5:
                        cardId = 101111020; // 緑女
                        break;
                    case 6:
                        cardId = 101121040; // 錬成君
                        break;
                    case 7:
                        cardId = 101021020; // 陰陽の娘
                        break;
                    case 8:
                        cardId = 101014010; // ロリ王様
                        break;
                    case 9:
                        cardId = 101014030;	// 魔法少女
                        break;
                    default:
                        cardId = 101114040;	// ひしゃげ+アノン
                        break;
                }
            }

            // Resolves the card to its base card: the first lookup gives BaseCardId, the second
            // fetches that card's parameters, and cardId becomes that parameter's own BaseCardId.
            // The exclusion check and the texture path use this resolved id.
            cardParam = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId);
            cardParam = CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardParam.BaseCardId);
            cardId = cardParam.BaseCardId;

            // ロード除外カードだった場合は次を取得しなおし
            if (Data.Load.data.loading_exclusion_card_list.Contains(cardId))
            {
                continue;
            }

            // Reset on each pass so a value left from a rejected card is not reused; character
            // types not listed in the switch keep the unit texture path.
            loadPath = ResourcesManager.AssetLoadPathType.UnitCardTextures;
            switch (cardParam.CharType)
            {
                case CardBasePrm.CharaType.NORMAL:      loadPath = ResourcesManager.AssetLoadPathType.UnitCardTextures; break;
                case CardBasePrm.CharaType.SPELL:       loadPath = ResourcesManager.AssetLoadPathType.SpellCardTextures; break;
                case CardBasePrm.CharaType.FIELD:       loadPath = ResourcesManager.AssetLoadPathType.SpellCardTextures; break;
                case CardBasePrm.CharaType.CHANT_FIELD: loadPath = ResourcesManager.AssetLoadPathType.SpellCardTextures; break;
                // CLASS and EVOLUTION cards restart the draw, as excluded and token cards do.
                case CardBasePrm.CharaType.CLASS:
                case CardBasePrm.CharaType.EVOLUTION:
                    // 主人公カードの場合は次を取得しなおし
                    continue;
            }

            // The loop ends only after a card has passed every check above.
            break;
        }

        ResourcesManager rm = Toolbox.ResourcesManager;

        LoadingTextObj.labels[0].text = cardParam.CardName;
        LoadingTextObj.labels[1].SetWrapText(cardParam.Description);

        const int   MASK_PIX_SIZE_X      = 16;                                                  // マスクのX方向シェーダーグラフに設定された解像度
        const int   MASK_PIX_SIZE_Y      = 32;                                                  // マスクのY方向シェーダーグラフに設定された解像度
        // Builds a 16×32 greyscale mask that is 0 at the borders and rises toward the centre. Each
        // pixel takes the smaller of its column and row ramp values.
        cardMask = new Texture2D(MASK_PIX_SIZE_X, MASK_PIX_SIZE_Y);
        Color[]     maskBuf              = new Color[MASK_PIX_SIZE_X * MASK_PIX_SIZE_Y];           // テクスチャのピクセル記録用
        float[]     maskValues_x         = Enumerable.Repeat(6f, MASK_PIX_SIZE_X).ToArray();       // シェーダーグラフのマスク値
        float[]     maskValues_y         = Enumerable.Repeat(8.5f, MASK_PIX_SIZE_Y).ToArray();       // シェーダーグラフのマスク値

        // Fills the first 8 columns with Lerp(0, 6, i / 7) and mirrors them. Column 0 and column
        // 15 get 0, and columns 7 and 8 get 6.
        for (int i = 0; i < maskValues_x.Length / 2; i++)
        {
            var value = Mathf.Lerp(0f, 6f, (float)i / (maskValues_x.Length / 2 - 1));
            maskValues_x[i] = value;
            maskValues_x[maskValues_x.Length - 1 - i] = value;
        }

        {
            // Same mirrored ramp for the 32 rows: Lerp(0, 8.5, i / 15), so row 0 and row 31 get 0,
            // and rows 15 and 16 get 8.5.
            int halfIndex = MASK_PIX_SIZE_Y / 2;
            for (int i = 0; i < halfIndex; i++)
            {
                var value = Mathf.Lerp(0f, 8.5f, (float)i / (halfIndex - 1));
                maskValues_y[i] = value;
                maskValues_y[maskValues_y.Length - 1 - i] = value;
            }
        }

        // Pixel i lies in column i % 16 and row i / 16. For i = 17 that is column 1 (6/7 ≈ 0.857)
        // and row 1 (8.5/15 ≈ 0.567), so the pixel value is 0.567.
        for (int i = 0; i < maskBuf.Length; i++)
        {
            var value = Mathf.Min(maskValues_x[i % MASK_PIX_SIZE_X], maskValues_y[i / MASK_PIX_SIZE_X]);
            maskBuf[i] = new Color(value, value, value);
        }
        cardMask.SetPixels(maskBuf);
        cardMask.wrapMode = TextureWrapMode.Clamp;
        cardMask.Apply();

        // Stored in a field so HideObj can pass the same path list to RemoveAssetGroup; the
        // coroutine waits until the whole group has loaded.
        resourcePathList = new List<string> { rm.GetAssetTypePath(cardId.ToString(), loadPath, false) };
        resourcePathList.Add(rm.GetAssetTypePath( "class_base_common", ResourcesManager.AssetLoadPathType.ClassCharaMaterialMain, false));
        yield return StartCoroutine( rm.LoadAssetGroupAsync(resourcePathList));

        // Loads the texture under the card id with "0" appended, from the same path type that was
        // chosen for the card.
        Texture card = rm.LoadObject<Texture>(rm.GetAssetTypePath(cardId.ToString() + "0", loadPath, true));
        LoadingTextObj.textures[0].mainTexture = null; // キャッシュを切る
        LoadingTextObj.textures[0].material = rm.LoadObject<Material>(rm.GetAssetTypePath("class_base_common", ResourcesManager.AssetLoadPathType.ClassCharaMaterialMain, true));
        LoadingTextObj.textures[0].material.SetTexture("_MainTex", card);
        LoadingTextObj.textures[0].material.SetTexture("_MaskTex", cardMask);
        // Turning the object off and on again runs its disable and enable callbacks once more,
        // after the material and its textures have been replaced.
        LoadingTextObj.textures[0].gameObject.SetActive(false);
        LoadingTextObj.textures[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// FadeInAndLoad deactivates the Anchor object, and this reactivates it and its component on
    /// the next frame.
    /// </summary>
    void Update()
    {
        if (Anchor && !Anchor.gameObject.activeSelf)
        {
            Anchor.enabled = true;
            Anchor.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Loops until stopped from HideObj, rewriting the label every 0.05 s. A non-null
    /// overrideLoadingText replaces the Matching-based system text.
    /// </summary>
    private IEnumerator LoadingTextAnimation(string overrideLoadingText = null)
    {
        while (true)
        {
            SystemText text = Data.SystemText;
            if (null != text)
            {
                if (LoadingLabel)
                {
                    if (null != overrideLoadingText)
                    {
                        LoadingLabel.text = overrideLoadingText;
                    }
                    else
                    {
                        if (this.Matching)
                        {
                            LoadingLabel.text = text.Get("Battle_0008"); // 対戦相手を探しています．．
                        }
                        else
                        {
                            LoadingLabel.text = text.Get("System_0001"); // ロード中
                        }
                    }
                    // Increments before drawing, so starting from 0 the ticks show 1, 2, 3, 0 dots
                    // and then repeat.
                    ++DotCnt;
                    if (DotCnt > 3)
                    {
                        DotCnt = 0;
                    }
 
                    if(LoadingCountLabel != null)
                    {
                        LoadingCountLabel.text = string.Empty;
                    }

                    // When LoadingCountLabel exists it is cleared first and only the dots go
                    // there; otherwise the dots are appended to the freshly set main text.
                    for (int i = 0; i < DotCnt; ++i)
                    {
                        if (LoadingCountLabel != null)
                        {
                            LoadingCountLabel.text += ".";
                        }
                        else
                        {
                            LoadingLabel.text += ".";
                        }
                    }
                }

                if (notText)
                {
                    if (LoadingLabel != null)
                    {
                        LoadingLabel.text = string.Empty;
                    }
                    if (LoadingCountLabel != null)
                    {
                        LoadingCountLabel.text = string.Empty;
                    }
                }
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Each call starts a new fade, but the label animation starts only when none is running, so
    /// overrideText has an effect only on the first call after HideObj.
    /// </summary>
    public void FadeIn(bool notBlack = false, bool notCollider = false, float alphe = 1.0f, float panelFadeInDuration = 0.5f,string overrideText = null)
    {
        StartCoroutine(FadeInAndLoad(notBlack, notCollider, alphe, panelFadeInDuration));
        if (null == this.coroutine)
        {
            this.coroutine = StartCoroutine(LoadingTextAnimation(overrideText));
        }
    }

    /// <summary>
    /// The panel restarts at alpha 0.01 and tweens to 1. The collider is enabled unless notCollider
    /// is set. With notBlack the background is hidden; otherwise the text coroutine must finish its
    /// asset loading before the background and BGTexture are shown.
    /// </summary>
    private IEnumerator FadeInAndLoad(bool notBlack = false, bool notCollider = false, float alphe = 1.0f, float panelFadeInDuration = 0.5f)
    {
        // パネルをフェードインさせる。
        UIPanel panel = GetComponent<UIPanel>();
        if (panel)
        {
            panel.alpha = 0.01f;
        }
        if (notCollider)
        {
            GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            GetComponent<BoxCollider>().enabled = true;
        }

        if (Anchor)
        {
            // Update turns the Anchor back on during the next frame.
            Anchor.gameObject.SetActive(false);
        }
        TweenAlpha.Begin(gameObject, panelFadeInDuration, 1);

        // Cancels a HideObj still pending from an earlier FadeOut, which would otherwise
        // deactivate the overlay after it has faded back in.
        CancelInvoke("HideObj");
        IsFadeout = false;

        var bgObj = transform.Find("Bg").gameObject;
        if (notBlack)
        {
            bgObj.SetActive(false);
        }
        else
        {
            if(LoadingTextObj != null)
            {
                yield return StartCoroutine(SetLoadingText());
            }
            bgObj.SetActive(true);
            bgObj.GetComponent<UISprite>().color = new Color(0, 0, 0, alphe);
            if (null != BGTexture)
            {
                BGTexture.alpha = 0.0f;
                TweenAlpha.Begin(BGTexture.gameObject, 0.5f, 1.0f);
            }
        }
    }

    /// <summary>
    /// The panel tween and the HideObj delay are both 0.5 s, so the object is deactivated as the
    /// fade completes. BGTexture fades faster, in 0.25 s.
    /// </summary>
    public void FadeOut(bool disableCollider = false)
    {
        // Counts the steps that completed, so the trace log written on an exception shows where
        // FadeOut stopped; the exception is then rethrown.
        int jointStack = 0;
        try
        {
            ++jointStack;
            if (null != BGTexture)
            {
                TweenAlpha.Begin(BGTexture.gameObject, 0.25f, 0.0f);
            }
        
            ++jointStack;
            TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
            ++jointStack;

            Invoke("HideObj", 0.5f);

            ++jointStack;
            IsFadeout = true;

            if (disableCollider)
            {
                GetComponent<BoxCollider>().enabled = false;
            }
            ++jointStack;
        }
        catch(Exception e)
        {
            string objNull = string.Empty;
            if (null == gameObject)
            {
                objNull += "obj null ";
            }

            if (null == BGTexture)
            {
                objNull += "BGTexture null ";
            }
            else if(null == BGTexture.gameObject)
            {
                objNull += "BGTextureObj null ";
            }
            LocalLog.AccumulateTraceLog("#580304 FadeOut " + jointStack + " disableCollider " + disableCollider + objNull);
            throw e;
        }
    }

    /// <summary>
    /// Both fields are created by SetLoadingText and released by HideObj.
    /// </summary>
    Texture2D cardMask = null;
    List<string> resourcePathList = null;

    /// <summary>
    /// Stops the dot animation, destroys the generated mask, and releases the asset group before
    /// deactivating the object. jointStack records which step was reached for the trace log if an
    /// exception occurs.
    /// </summary>
    void HideObj()
    {
        int jointStack = 0;
        try
        {
            ++jointStack;
            if(null != coroutine)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            ++jointStack;
            if (null != cardMask)
            {
                Destroy(cardMask);
            }

            ++jointStack;

            if (null != resourcePathList)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(resourcePathList);
                ++jointStack;
                resourcePathList.Clear();
                resourcePathList = null;
            }

            // Set to 5 no matter whether the asset group branch ran, so a failure while
            // deactivating always logs 5.
            jointStack = 5;

            gameObject.SetActive(false);
        }
        catch(Exception e)
        {
            string objNull = string.Empty;
            if (null == gameObject)
            {
                    objNull += "obj null ";
            }
            LocalLog.AccumulateTraceLog("#580304 HideObj " + jointStack + objNull);
            throw e;
        }
    }
}
