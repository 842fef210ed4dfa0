/*
 * Runs the class selection screen for two-pick. setClass loads each candidate's thumbnail, voice
 * bank and a button effect, fills the class panels and fades them in. Tapping a panel moves it to
 * the center, fades the others and shows the description and decide button. A screen tap or the
 * top bar back button reverses this. Deciding plays an exit animation, then Connect gets a class
 * id from the subclass, either through ConnectTask or from a stored selection, and passes it to
 * DecideAction. Init must run before setClass because the load callback uses the cached view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

public abstract class TwoPickClassSelectBase : MonoBehaviour
{
    /// <summary>
    /// Receives the final class id, which can be the stored candidate selection rather than the
    /// tapped class.
    /// </summary>
    public delegate void ClassDecideAction(int selectedId);

    /// <summary>
    /// Local position a tapped panel moves to; on reverse, the panel goes back to its recorded
    /// _defPositionArray slot.
    /// </summary>
    private static readonly Vector3 CLASS_CENTER_POS = new Vector3(-213.0f, -65.0f, 0);
    
    protected UICardList _uiCardList;
    protected TwoPickClassSelectView _viewData;

    /// <summary>
    /// Called directly in return_ArenaClassChara, so it must be assigned before a decision
    /// finishes.
    /// </summary>
    public ClassDecideAction DecideAction { protected get; set; }
    
    public GameObject ParentObject { get; set; }
    
    public List<string> LoadAssetList { get; set; }
    
    /// <summary>
    /// Candidate class ids in panel order: classIds[i] belongs to ClassObjs[i].
    /// </summary>
    protected int[] classIds;

    /// <summary>
    /// Set on tap. Connect may replace it with the candidate's selectedClassId before DecideAction
    /// runs.
    /// </summary>
    protected int _selectClassId;

    /// <summary>
    /// Panel index of the tapped class, used for the buff effect and the exit animation.
    /// </summary>
    protected int _selectClassIndex;

    /// <summary>
    /// The three click handlers check this gate; Init sets it to true.
    /// </summary>
    public bool IsButtonEnable { get; set; }
    
    /// <summary>
    /// Voice id loaded when a class is tapped and unloaded in EndReverse.
    /// </summary>
    private string _emotionVoiceStr;

    public const int LEFT = 0;
    public const int CENTER = 1;
    public const int RIGHT = 2;

    private const int CLASS_NAME_LABEL = 0;

    private const int LEARDER_NAME_LABEL = 1;

    private const int CLASS_ICON = 0;

    public const int CLASS_MAX = 3;

    //クラスのアイコンサイズ.
    //ラベルを移動させる際はコレで指定されたサイズをアイコンが占めていると見做して行う.
    private const int CLASS_ICON_WIDTH = 21;

    /// <summary>
    /// The tapped panel is raised to depth 20 so it draws above the others, which are reset to 10.
    /// </summary>
    private const int SELECTED_CLASS_DEPTH = 20;
    protected const int CLASS_DEFAULT_DEPTH = 10;

    /// <summary>
    /// Starting local positions of the three panels, recorded in Init.
    /// </summary>
    private Vector3[] _defPositionArray = new Vector3[CLASS_MAX];

    /// <summary>
    /// iTween name given to the center move.
    /// </summary>
    private const string TWEEN_NAME = "class_move";
    /// <summary>
    /// Class name labels wider than this shrink their text instead of growing.
    /// </summary>
    private const int CLASS_NAME_WIDTH_LIMIT = 290;
    
    /// <summary>
    /// True while a center or reverse move tween runs. The oncomplete callbacks clear it, and the
    /// tap, screen and reverse handlers ignore input while it is set.
    /// </summary>
    private bool _bClassMove = false;
    /// <summary>
    /// Set in OnDestroy so the async asset load callback stops before touching the view.
    /// </summary>
    private bool _bOnDestory = false;

    /// <summary>
    /// True while a class is shown centered; only then does a screen tap reverse the choice.
    /// </summary>
    private bool _isClassChoice = false;
    
    private GameObject _decideButtonEffect;
    /// <summary>
    /// Kept so that an effect created after loading still gets the most recent color.
    /// </summary>
    private eColorCodeId _decideButtonEffectColorCodeId = eColorCodeId.DECISION_BTN_2_COLOR;

    protected TopBar _topBar;

    /// <summary>
    /// Prefabの親オブジェクトを返す
    /// </summary>
    /// <returns></returns>
    protected abstract GameObject GetUIBaseGameObject();

    /// <summary>
    /// ロード対象のアセットリストを返す
    /// </summary>
    /// <returns></returns>
    protected abstract List<string> GetLoadAssetList();

    /// <summary>
    /// 使用する候補クラスを返す
    /// </summary>
    /// <returns></returns>
    protected abstract CandidateClass GetClassInfo();
    
    /// <summary>
    /// 戻るボタンの設定
    /// </summary>
    protected abstract void SetBackButton();
    
    /// <summary>
    /// サーバ通信
    /// </summary>
    /// <param name="sendObj"> コールバック対象のGameObject</param>
    /// <param name="msg"> コールバック関数名文字列</param>
    /// <param name="classId"> クラスID</param>
    protected abstract void ConnectTask(GameObject sendObj, string msg, int classId);

    /// <summary>
    /// Caches the view and records each panel's starting position for ReverseToClassSelect. It
    /// hides the choice area and sets the panels to alpha 0 so RunClassIn can fade them in. It
    /// reads ClassObjs[0..2], so the view needs at least three panels.
    /// </summary>
    public void Init(TopBar topBar)
    {

        _topBar = topBar;
        
        //初期化
        IsButtonEnable = true;

        _viewData = transform.GetComponent<TwoPickClassSelectView>();
        
        // タイトル文字列
        _viewData.TitleObj.labels[CLASS_NAME_LABEL].text = Data.SystemText.Get("Arena_0007");

        _defPositionArray[0] = _viewData.ClassObjs[0].transform.localPosition;
        _defPositionArray[1] = _viewData.ClassObjs[1].transform.localPosition;
        _defPositionArray[2] = _viewData.ClassObjs[2].transform.localPosition;

        _viewData.ChoiceBaseObject.SetActive(false);
        _viewData.ClassObjs[0].gameObject.SetActive(true);
        _viewData.ClassObjs[1].gameObject.SetActive(true);
        _viewData.ClassObjs[2].gameObject.SetActive(true);

        //演出に使うためいったんアルファ0で表示
        UIPanel[] panelObject = new UIPanel[CLASS_MAX];
        for (int i = 0; i < CLASS_MAX; ++i)
        {
            panelObject[i] = _viewData.ClassObjs[i].GetComponent<UIPanel>();
            panelObject[i].alpha = 0;
        }

        _viewData.DecideButton.onClick.Add(new EventDelegate(() => OnClickDecide()));
        _viewData.ImageButton.onClick.Add(new EventDelegate(() => OnClickScreen()));
    }


    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Restores the back button and sets the flag that makes a pending load callback return early.
    /// </summary>
    protected virtual void OnDestroy()
    {
        SetBackButton();
        _bOnDestory = true;
    }

    /// <summary>
    /// 決定ボタンの光を変更
    /// </summary>
    /// <param name="colorCodeId"></param>
    public void SetDecideButtonEffectColor(eColorCodeId colorCodeId)
    {
        // The color is stored first so an effect created later uses it, and it is applied right
        // away if the effect already exists.
        _decideButtonEffectColorCodeId = colorCodeId;
        if (_decideButtonEffect != null)
        {
            MotionUtils.ChangeParticleSystemColor(_decideButtonEffect, ColorCode.Get(colorCodeId));
        }
    }

    /// <summary>
    /// Each ids[i] fills ClassObjs[i], so ids must not be longer than the panel array. Nothing in
    /// the view is changed until the whole asset group has loaded.
    /// </summary>
    public void setClass(int[] ids)
    {
        classIds = ids;

        ClassCharacterMasterData[] classMasters = new ClassCharacterMasterData[ids.Length];
        List<string> loadAssetList = new List<string>();

        // Two assets per class: the skin thumbnail and the voice bank. For example, chara_id 7
        // gives "v/vo_btl_07.acb".
        for (int i = 0; i < ids.Length; i++)
        {
            classMasters[i] = GetCharacterParameter(ids[i]);
            loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(
                classMasters[i].skin_id.ToString(),
                ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, false)
            );
            loadAssetList.Add($"v/vo_btl_{classMasters[i].chara_id:00}.acb");
        }

        // The decide button effect asset is added once, after the per-class entries.
        loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath("cmn_ui_btn_1",
            ResourcesManager.AssetLoadPathType.Effect2D, false));

        // The loading overlay stays up until the load callback closes it.
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        UIManager.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
        {
            UIManager.GetInstance().closeInSceneCenterLoading(true, false);

            // The loaded paths are added to the subclass's list before the destroyed check, so the
            // list includes them even if the screen is gone.
            GetLoadAssetList().AddRange(loadAssetList);

            if (_bOnDestory)
            {
                return;
            }

            //非表示で作成して後で設定し直す.
            _decideButtonEffect = EffectUtility.CreateEffect2D(new Effect2dCreateParam()
            {
                Parent = _viewData.DecideButton.gameObject,
                EffectName = "cmn_ui_btn_1",
                ColorCode = _decideButtonEffectColorCodeId,
                InitActive = false,
                UnloadAssetList = GetLoadAssetList(),
            });

            for (int i = 0; i < ids.Length; i++)
            {
                var texture =
                    Toolbox.ResourcesManager.LoadObject(
                        Toolbox.ResourcesManager.GetAssetTypePath(
                            classMasters[i].skin_id.ToString(),
                            ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail, true), true, false) as Texture;
                var uiTexture = _viewData.ClassObjs[i].textures[0];
                uiTexture.mainTexture = texture;
                // Clearing the material lets the UITexture draw the loaded thumbnail.
                uiTexture.material = null;
                
                _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].text = classMasters[i]._className;
                _viewData.ClassObjs[i].labels[LEARDER_NAME_LABEL].text = classMasters[i].chara_name;

                ClassCharaPrm.SetClassLabelSetting(_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL],
                    (CardBasePrm.ClanType) classMasters[i].class_id);
                ClassCharaPrm.SetClassLabelSetting(_viewData.ClassObjs[i].labels[LEARDER_NAME_LABEL],
                    (CardBasePrm.ClanType) classMasters[i].class_id);

                //長いクラス名はサイズを縮小して分かるようにする.
                if (_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width > CLASS_NAME_WIDTH_LIMIT)
                {
                    _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].overflowMethod = UILabel.Overflow.ShrinkContent;
                    _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width = CLASS_NAME_WIDTH_LIMIT;
                }

                //中央配置なので、アイコンとの接続がうまくいくように調整.
                //サイズに応じて隙間を作らないように移動.
                var margin = -_viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].width / 2 + CLASS_ICON_WIDTH;
                _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].gameObject.transform.localPosition =
                    new Vector3(
                        margin,
                        _viewData.ClassObjs[i].labels[CLASS_NAME_LABEL].gameObject.transform.localPosition.y,
                        0
                    );
                

                _viewData.ClassObjs[i].sprites[CLASS_ICON].spriteName =
                    ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType) classMasters[i].class_id);

                // The delegate is bound by method name. Parameters 0 and 1 become inClassId and
                // inClassIndex of onClickClassImage.
                var eventDelegate = new EventDelegate(this, "onClickClassImage");
                eventDelegate.parameters[0].value = classMasters[i].class_id;
                eventDelegate.parameters[1].value = i;
                _viewData.ClassObjs[i].GetComponent<UIButton>().onClick.Add(eventDelegate);
                StartCoroutine(RunClassIn());
            }
        }, true));
    }

    /// <summary>
    /// Fades the title's parent and all three panels from alpha 0 to 1 over 0.5 seconds.
    /// </summary>
    private IEnumerator RunClassIn()
    {
        int loadEffectMax = 0;
        int loadedEffectNum = 0;
        while (loadedEffectNum != loadEffectMax)
        {
            yield return null;
        }

        TweenAlpha.Begin(_viewData.TitleObj.transform.parent.gameObject, 0.5f, 1.0f);
        for (int i = 0; i < CLASS_MAX; ++i)
        {
            TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f, 1.0f);
        }
    }

    /// <summary>
    /// クラスを選択した時呼ばれる
    /// </summary>
    public void onClickClassImage(int inClassId, int inClassIndex)
    {
        if (!IsButtonEnable)
        {
            return;
        }
        
        // Taps during a move are ignored, so the center and reverse tweens never overlap.
        if (_bClassMove == false)
        {
            _selectClassId = inClassId;
            _selectClassIndex = inClassIndex;
            _isClassChoice = true;
            
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // UIButton.current is the button that raised this click, which is the tapped panel.
            GameObject go = UIButton.current.gameObject;
            // Half-second move to CLASS_CENTER_POS. On completion, iTween calls
            // OnCompleteClassCenterMove on this object.
            iTween.MoveTo(go.gameObject, iTween.Hash(new object[]
            {
                ("name"), (TWEEN_NAME),
                ("position"), CLASS_CENTER_POS,
                ("time"), 0.5f,
                ("islocal"), true,
                ("easetype"), iTween.EaseType.easeOutExpo,
                ("oncomplete"), ("OnCompleteClassCenterMove"),
                ("oncompletetarget"), gameObject
            }));

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
            _bClassMove = true;

            go.GetComponent<UIPanel>().depth = SELECTED_CLASS_DEPTH;
            // The tapped panel stops taking clicks; EndReverse re-enables every panel.
            go.GetComponent<UIButton>().isEnabled = false;


            var card = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(inClassId, true);
            var skinId = card.skin_id;
            // Looks up the leader-select voice for the class's skin, loads it, and plays it once
            // loading finishes.
            _emotionVoiceStr = GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(skinId.ToString())[ClassCharaPrm.EmotionType.LEADER_SELECT]
                .voice_id;

            GameMgr.GetIns().GetSoundMgr().LoadVoice(_emotionVoiceStr,
                () =>
                {
                    var voiceBundleList = Toolbox.ResourcesManager.CardListAssetPathList;
                    GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, skinId,
                        voiceBundleList);
                });

            // Every other panel fades out and goes back to the default depth.
            for (int i = 0; i < classIds.Length; ++i)
            {
                if (classIds[i] != inClassId)
                {
                    TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f, 0);
                    _viewData.ClassObjs[i].gameObject.GetComponent<UIPanel>().depth = CLASS_DEFAULT_DEPTH;
                }
            }

            _viewData.ChoiceBaseObject.SetActive(true);
            // Alpha is reset to 0 before the tween so the choice area always fades in from
            // invisible.
            _viewData.ChoiceBaseObject.GetComponent<UIPanel>().alpha = 0;
            TweenAlpha.Begin(_viewData.ChoiceBaseObject, 0.5f, 1f);
            
            // For example, class id 3 reads the text key "Class_Selection_0003".
            _viewData.ChoiceClassInfoLabel.text = Data.SystemText.Get($"Class_Selection_{inClassId:0000}");

            // The hardware back key is disabled while a class is chosen. The top bar back button
            // reverses the choice instead; EndReverse or ClassDecideStart turn the key back on.
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
            
            _topBar.SetBackButtonEvent(gameObject, UIManager.ViewScene.MyPage, new EventDelegate(() =>
            { 
                ReverseToClassSelect();
            }));
        }
    }

    /// <summary>
    /// Runs when the center move ends. It clears the move flag, starts the buff on the chosen panel
    /// and shows the decide button effect.
    /// </summary>
    protected void OnCompleteClassCenterMove()
    {
        _bClassMove = false;

        GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1,
            _viewData.ClassObjs[_selectClassIndex].gameObject);
        
        _decideButtonEffect.SetActive(true);
    }

    /// <summary>
    /// Cancels only while a class is centered and no move is running.
    /// </summary>
    public void OnClickScreen()
    {
        if (!IsButtonEnable)
        {
            return;
        }

        if (_bClassMove == false && _isClassChoice)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            ReverseToClassSelect();
        }
    }

    /// <summary>
    /// Moves the chosen panel back to its recorded position, with EndReverse as the completion
    /// callback, and fades the other panels back in. It sets _bClassMove so no new tap starts
    /// during the move.
    /// </summary>
    private void ReverseToClassSelect()
    {
        if (_bClassMove == false)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);

            _isClassChoice = false;

            _bClassMove = true;
            for (int i = 0; i < classIds.Length; ++i)
            {
                if (classIds[i] == _selectClassId)
                {
                    iTween.MoveTo(_viewData.ClassObjs[i].gameObject, iTween.Hash(new object[]
                    {
                        ("position"), _defPositionArray[i],
                        ("time"), 0.5f,
                        ("islocal"), true,
                        ("easetype"), iTween.EaseType.easeOutExpo,
                        ("oncomplete"), ("EndReverse"),
                        ("oncompletetarget"), gameObject
                    }));
                }

                if (classIds[i] != _selectClassId)
                {
                    TweenAlpha.Begin(_viewData.ClassObjs[i].gameObject, 0.5f, 1);
                }

                GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1,
                    _viewData.ClassObjs[_selectClassIndex].gameObject);
            }

            // Hidden so the decide glow does not stay on after the choice is cancelled.
            _decideButtonEffect.SetActive(false);

            _viewData.ChoiceBaseObject.SetActive(true);
            _viewData.ChoiceBaseObject.GetComponent<UIPanel>().alpha = 0;
            TweenAlpha.Begin(_viewData.ChoiceBaseObject, 0.5f, 0f);
        }
    }

    /// <summary>
    /// Runs when the reverse move ends. It restores the back button and back key, re-enables every
    /// panel and releases the voice loaded on tap.
    /// </summary>
    protected void EndReverse()
    {
        _bClassMove = false;

        SetBackButton();
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

        for (int i = 0; i < _viewData.ClassObjs.Length; ++i)
        {
            _viewData.ClassObjs[i].gameObject.GetComponent<UIButton>().isEnabled = true;
        }

        GameMgr.GetIns().GetSoundMgr().UnloadVoice(_emotionVoiceStr);
    }

    /// <summary>
    /// Starts the exit sequence and then plays the transition sound.
    /// </summary>
    public void OnClickDecide()
    {
        if (!IsButtonEnable)
        {
            return;
        }

        ClassDecideStart();
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
    }

    protected void ClassDecideStart()
    {
        // This loading overlay stays open until return_ArenaClassChara closes it.
        UIManager.GetInstance().createInSceneLoading(true, false, true, -1);
        
        _decideButtonEffect.SetActive(false);
        SetBackButton();
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

        StartCoroutine(RunClassOut());
    }

    /// <summary>
    /// Slides the chosen panel to x 0 over 1 second, then shrinks and fades it over 0.5 seconds
    /// while the exit effect plays. Connect runs about 1.5 seconds after the start.
    /// </summary>
    private IEnumerator RunClassOut()
    {
        TweenAlpha.Begin(_viewData.TitleObj.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(_viewData.ChoiceBaseObject, 0.5f, 0f);

        iTween.MoveTo(_viewData.ClassObjs[_selectClassIndex].gameObject,
            iTween.Hash(new object[]
            {
                ("x"), 0.0f,
                ("time"), 1.0f,
                ("islocal"), true,
                ("easetype"), iTween.EaseType.easeOutExpo
            }));

        yield return new WaitForSeconds(1.0f);

        TweenAlpha.Begin(_viewData.ClassObjs[_selectClassIndex].gameObject, 0.5f, 0f);
        iTween.ScaleTo(_viewData.ClassObjs[_selectClassIndex].gameObject, iTween.Hash(new object[]
        {
            ("x"), 0.0f,
            ("y"), 0.0f,
            ("time"), 0.5f,
            ("islocal"), true,
            ("easetype"), iTween.EaseType.easeInExpo,
        }));

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
        GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_ARENA_CLASS_1,
            _viewData.ClassObjs[_selectClassIndex].gameObject);
        GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_ARENA_CLASS_2,
            _viewData.ClassObjs[_selectClassIndex].transform.position, null);

        yield return new WaitForSeconds(0.5f);

        Connect();
    }

    /// <summary>
    /// If no candidate is stored, or its selectedClassId is 0, the subclass's ConnectTask is asked
    /// to call back "return_ArenaClassChara". Otherwise the stored id replaces the tapped one and
    /// the flow finishes at once. Example: a stored id of 5 reports 5 even if another class was
    /// tapped.
    /// </summary>
    public void Connect()
    {
        var candidateClass = GetClassInfo();
        if (candidateClass == null || candidateClass.selectedClassId == 0)
        {
            ConnectTask(gameObject, "return_ArenaClassChara", _selectClassId);
        }
        else
        {
            _selectClassId = candidateClass.selectedClassId;
            return_ArenaClassChara();
        }
    }

    /// <summary>
    /// Closes the overlay opened in ClassDecideStart and reports the final id.
    /// </summary>
    private void return_ArenaClassChara()
    {
        UIManager.GetInstance().closeInSceneLoading(true);

        DecideAction(_selectClassId);
    }

    /// <summary>
    /// Virtual, so a subclass can supply master data from another source; setClass uses it for
    /// every candidate.
    /// </summary>
    protected virtual ClassCharacterMasterData GetCharacterParameter(int inClassId)
    {
        return GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(inClassId, true);
    }
}
