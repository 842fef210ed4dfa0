/*
 * Plays the story prologue screen. It loads the chosen class's character art and the prologue
 * sound cue sheet, types out an intro text, then on a tap slides the character and class banner in
 * and out before changing to the next view. onFirstStart stores positions and starts loading, and
 * the load callback wires the typewriter and tap handlers and starts the text after two seconds.
 * Taps drive a small state machine in StateNum: 0 skips the typing, 1 starts the stored
 * RunPrologue enumerator, 2 stops it and leaves early. With class character use turned off, no art
 * or cue sheet is loaded and RunPrologue only fades the text for one second before the scene
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Battle.Tutorial;

namespace Wizard
{
    using static Cute.Toolbox;
    public class Prologue : UIBase
    {
        /// <summary>
        /// Cue sheet loaded in onFirstStart only when the class character is used, and unloaded in
        /// onClose.
        /// </summary>
        static readonly string CUESHEETNAME_PROLOGUE = "se_st_prologue";

        #region member
        [SerializeField]
        SpriteRenderer Bg;
        [SerializeField]
        UIButton BgArea;
        [SerializeField]
        ParticleSystem BgEffect;
        [SerializeField]
        UILabel m_PrologueLabel;
        [SerializeField]
        TypewriterEffect m_PrologueTypeWriter;
        [SerializeField]
        ClassInfoParts _classInfo;
        [SerializeField]
        UIPanel ClassInfo;
        [SerializeField]
        UITexture ClassChar;
        [SerializeField]
        UISprite TapIcon;

        /// <summary>
        /// Tap state read by OnClickBgArea: 0 while the text types, 1 once the typewriter has
        /// finished, 2 while RunPrologue plays; it starts at 0.
        /// </summary>
        int StateNum;

        /// <summary>
        /// Holds the single enumerator made in onFirstStart so the same instance that state 1
        /// starts is the one that state 2 passes to StopCoroutine.
        /// </summary>
        IEnumerator _prologueCoroutine = null;

        //初期位置
        IDictionary<string, Vector3> defPosList = new Dictionary<string, Vector3>();

        /// <summary>
        /// 使用するクラス演出かどうか
        /// </summary>
        private bool _isUseClassChar = true;

        /// <summary>
        /// 次に表示する画面
        /// </summary>
        private UIManager.ViewScene _nextScene = UIManager.ViewScene.Scenario;
        #endregion

        #region private

        /// <summary>
        /// 読み込みリストに登録
        /// </summary>
        private List<string> AssetPathList = new List<string>();

        #endregion

        /// <summary>
        /// 初回起動時に呼ぶ
        /// </summary>
        override public void onFirstStart()
        {
            // Created here but not run; running waits for the tap in state 1. An iterator can't be
            // rewound, so it plays once per screen.
            _prologueCoroutine = RunPrologue();

            //初期位置
            defPosList["ClassChar"] = ClassChar.transform.localPosition;
            // The stored rest positions are the targets of every tween in RunPrologue, so they
            // must be read before the objects are moved off screen below.
            defPosList["ClassInfo"] = ClassInfo.transform.localPosition;
            //見えない位置に持っていく
            ClassChar.transform.localPosition = defPosList["ClassChar"] + (Vector3.right * 1500);
            // Example: a character resting at x=0 starts at x=1500 and the banner at x=-250;
            // RunPrologue brings them to 50 and -50, then back to 0.
            ClassInfo.transform.localPosition = defPosList["ClassInfo"] + (Vector3.left * 250);

            ClassInfo.alpha = 0;
            // The background starts dimmed to half grey; RunPrologue tweens it to white when the
            // character appears.
            Bg.color = new Color(0.5f, 0.5f, 0.5f);
            m_PrologueTypeWriter.gameObject.SetActive( false );
            TapIcon.alpha = 0;
            TapIcon.gameObject.SetActive(false);

            // 読み込みリストにクラス画像とSEを追加
            if ( _isUseClassChar == true )
            {
                // The class id is formatted with two digits, e.g. 3 becomes "03", to build the
                // character art path; AssetPathList is later released as a group in onClose.
                AssetPathList.Add(ResourcesManager.GetAssetTypePath( AreaSelectUI.SelectStoryClassId.ToString( "00" ), ResourcesManager.AssetLoadPathType.ClassCharaBase, isOverAllSearch: false ));
                GameMgr.GetIns().GetSoundMgr().LoadSe( CUESHEETNAME_PROLOGUE );
            }

            // bundleを読み込む
            StartCoroutine( ResourcesManager.LoadAssetGroupAsync(
                AssetPathList,
                () =>
                {
                    // 使用する場合
                    if ( _isUseClassChar == true )
                    {
                        // Runs only after the asset group has finished loading, so the texture can
                        // be fetched synchronously here.
                        ClassChar.mainTexture = ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(AreaSelectUI.SelectStoryClassId.ToString("00"), ResourcesManager.AssetLoadPathType.ClassCharaBase, isNormalizePath: true), isNormalizePath: false) as Texture;

                        // クラス、属性、クラスランクの入っている帯情報初期化
                        _classInfo.InitByCharaId( AreaSelectUI.SelectStoryClassId );
                    }

                    m_PrologueLabel.text = Data.SystemText.Get("Story_0021");

                    // Handlers are attached only after loading, so neither the typing end nor a
                    // tap can act before the art and text are set.
                    EventDelegate.Set( m_PrologueTypeWriter.onFinished, OnFinishPrologue );
                    EventDelegate.Set( BgArea.onClick, OnClickBgArea );

                    // 画面表示. Note: アセットロード完了後に行う.

                    UIManager.GetInstance().OnReadyViewScene( true, null, null );
                    // The view is reported ready first; StartPrologue then waits two seconds
                    // before activating the typewriter.
                    StartCoroutine(StartPrologue());

                    return;
                },
                true
                ) );

            // エフェクトを読み込んでから表示する
            StartCoroutine(WaitEffectSetup());


            // Both coroutines are already started and keep running after the base call; the
            // content appears only once the load callback fires.
            base.onFirstStart();
        }

        /// <summary>
        /// 画面が閉じた
        /// </summary>
        protected override void onClose()
        {
            // Releases what onFirstStart loaded: the prologue cue sheet and the asset group in
            // AssetPathList.
            GameMgr.GetIns().GetSoundMgr().UnloadSe( CUESHEETNAME_PROLOGUE );

            ResourcesManager.RemoveAssetGroup( AssetPathList );
        }

        /// <summary>
        /// 画面表示後の始動処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartPrologue()
        {
            // Two-second pause between the view becoming ready and the text starting to type.
            yield return new WaitForSeconds( 2 );

            m_PrologueTypeWriter.gameObject.SetActive( true );
        }

        void OnFinishPrologue()
        {
            // Typing is done, either naturally or through Finish in tap state 0, so the next tap
            // is handled as state 1.
            StateNum = 1;
            TapIcon.gameObject.SetActive(true);
        }

        IEnumerator RunPrologue()
        {
            // Fades the prologue text out over one second; this step runs whether or not the class
            // character is used.
            TweenAlpha.Begin(m_PrologueLabel.gameObject, 1.0f, 0);
            yield return new WaitForSeconds(1.0f);

            if ( _isUseClassChar == true )
            {
                TweenColor.Begin(Bg.gameObject, 0.5f, Color.white);
                TweenAlpha.Begin(ClassInfo.gameObject, 0.5f, 1);
                // Quick 0.3 s ease-out entrance: the character lands 50 units right of its rest
                // point and the banner 50 units left of its own.
                iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
                    "position", defPosList["ClassChar"] + (Vector3.right * 50),
                    "time", 0.3f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
                iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
                    "position", defPosList["ClassInfo"] + (Vector3.left * 50),
                    "time", 0.3f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR );
                yield return new WaitForSeconds(0.3f);

                GameMgr.GetIns().GetSoundMgr().PlayVoice( ClassCharaPrm.EmotionType.SELECT, AreaSelectUI.SelectStoryClassId, AssetPathList );
                //かがやきエフェクト
                GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_PROLOGUE_NAME_1, ClassInfo.transform.position );
                //ゆっくりと動く
                iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
                        "position", defPosList["ClassChar"],
                        "time", 3.0f,
                        "islocal", true,
                        "easetype", iTween.EaseType.linear
                    ));
                // Slow 3 s linear drift of both the character and the banner from their 50-unit
                // offsets back to their stored rest positions.
                iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
                    "position", defPosList["ClassInfo"],
                    "time", 3.0f,
                    "islocal", true,
                    "easetype", iTween.EaseType.linear
                ));
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_PROLOGUE_CHAR_APPEAR_EFFECT );
                yield return new WaitForSeconds(3.0f);
                //左退場
                iTween.MoveTo(ClassChar.gameObject, iTween.Hash(
                        "position", defPosList["ClassChar"] + (Vector3.left * 1000),
                        "time", 0.5f,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInExpo
                    ));
                // 0.5 s ease-in exit: the character goes 1000 units left of rest and the banner
                // 600 units right; these tweens are started but not waited on before
                // GoToNextScene.
                iTween.MoveTo(ClassInfo.gameObject, iTween.Hash(
                    "position", defPosList["ClassInfo"] + (Vector3.right * 600),
                    "time", 0.5f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInExpo
                ));
                GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_PROLOGUE_CHAR_LEAVE );
            }

            // Natural end of the sequence; StateNum returns to 0 just as on the early exit in
            // OnClickBgArea state 2.
            GoToNextScene();
            StateNum = 0;
        }

        void OnClickBgArea()
        {
            // Any StateNum value other than 0, 1 or 2 makes the tap do nothing.
            switch (StateNum)
            {
                case 0:
                    // Skips the rest of the typing; the typewriter's onFinished then calls
                    // OnFinishPrologue, moving to state 1.
                    m_PrologueTypeWriter.Finish();
                    break;
                case 1:
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT);
                    TapIcon.alpha = 0;
                    TapIcon.gameObject.SetActive(false);
                    if (!_isUseClassChar)
                    {
                        // Only the path without the class character reports this tutorial step to
                        // the server, before the prologue coroutine starts.
                        TutorialBattleMgrBase.ReportSuccessfulActionToServer(0, 2);
                    }
                    StartCoroutine(_prologueCoroutine);
                    StateNum = 2;
                    break;
                case 2:
                    // Early skip: halts RunPrologue wherever it is and changes scene at once.
                    StopCoroutine(_prologueCoroutine);
                    GoToNextScene();
                    StateNum = 0;
                    break;
            }
        }

        private void GoToNextScene()
        {
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            // The prologue view is destroyed when the scene changes.
            param.IsDestroy_CurrentView = true;
            // Only Scenario and AreaSelect lead anywhere; any other _nextScene value makes no
            // scene change.
            if ( _nextScene == UIManager.ViewScene.Scenario )
            {
                UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Scenario, param );
            }
            else if ( _nextScene == UIManager.ViewScene.AreaSelect )
            {
                // 設定クラス数が増えた場合、どんな画面が来ても大丈夫なように全部初期化しておく
                AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Tutorial;
                AreaSelectUI._selectSectionId = 0;      // 見た目ではなくデータ的には、タグのない場合Idは0始まり
                UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.AreaSelect, param );
            }
        }

        /// <summary>
        /// エフェクトセットアップを待機して表示開始する
        /// </summary>
        /// <returns></returns>
        IEnumerator WaitEffectSetup()
        {
            // Polls once per frame until the background effect's EffectSetUp reports it is
            // finished, then shows the effect; BgEffect must carry that component for the first
            // check to work.
            var setUp = BgEffect.GetComponent<EffectSetUp>();
            while ( setUp.isFinished == false )
            {
                yield return null;
            }

            BgEffect.gameObject.SetActive( true );
        }

        /// <summary>
        /// クラス演出を使用するかどうかを設定する
        /// </summary>
        /// <param name="isUse">使用するかどうか</param>
        public void SetUseClassChar( bool isUse )
        {
            // Read in onFirstStart, RunPrologue and OnClickBgArea, so it must be set before
            // onFirstStart to change what gets loaded.
            _isUseClassChar = isUse;
        }

        /// <summary>
        /// クラス演出を使用するかどうかを取得する
        /// </summary>
        /// <returns>使用するかどうか</returns>
        public bool GetUseClassChar()
        {
            return _isUseClassChar;
        }

        /// <summary>
        /// 次の画面を設定する
        /// </summary>
        /// <param name="nextScene"></param>
        public void SetNextScene( UIManager.ViewScene nextScene )
        {
            // Read only by GoToNextScene; the default is Scenario.
            _nextScene = nextScene;
        }

        /// <summary>
        /// 次の画面を取得する
        /// </summary>
        /// <returns></returns>
        public UIManager.ViewScene GetNextScene()
        {
            return _nextScene;
        }
    }
}
