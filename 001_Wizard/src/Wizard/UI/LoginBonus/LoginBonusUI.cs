/*
 * Runs the whole login-bonus screen. It loads every background, reward icon, effect and sound that
 * the normal, consecutive and special bonuses need, plays those bonuses in that order, and then
 * changes to the my-page scene. onOpen starts OpenRoutine, which waits for Initialize and then for
 * Execute. onClose releases everything recorded in _loadList. Public getters hand out the loaded
 * textures and effects, and CreateRewardDialog builds reward dialogs. Skip and touch input come in
 * through callbacks that Initialize registers; they only set flags, which the Execute loops poll
 * each frame.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Wizard.UI.LoginBonus
{
    public class LoginBonusUI : UIBase
    {
        // 各パーツ管理用スクリプト
        [SerializeField] private Common         _common;
        [SerializeField] private Normal         _normal;
        [SerializeField] private Special        _special;

        // エフェクトルート
        [SerializeField] private GameObject     _effectRoot;

        // 黒いスクリーン
        [SerializeField] private GameObject     _blackScreenRoot;
        [SerializeField] private UISprite       _blackScreenSprite;

        // 各パーツ
        [SerializeField] private Item           _parts_item;
        [SerializeField] private RewardBase     _parts_rewardDialog;

        // 黒いスクリーンにフェードインをかけるまでの待機時間
        private const float BLACK_SCREEN_FADEOUT_TIME       = 0.5f;
        /// <summary>
        /// Pause between building a special bonus behind the closed fade and opening the fade
        /// again.
        /// </summary>
        private const float WAIT_TIME_BEFORE_FADEIN         = 0.2f;

        // 通常ログインボーナス終了後連続ログインボーナスがない場合、無音時間を生まないよう、
        // BGM再生命令のみを早く命令する待ち時間（調整のための準備）
        private const float TRANSITIONAL_BGM_DELAY_TIME     = 0.5f;

        // 各ログインボーナスのデータ
        private LoadDetail                                  _loadData;
        /// <summary>
        /// True when the load data contains consecutive-bonus data; it decides whether Execute runs
        /// the Continuous pass.
        /// </summary>
        private bool                                        _isExistContinuous;

        // スキップのためのフラグ
        private bool                                        _isSkipped;

        // タッチのためのフラグ
        private bool                                        _isTouched;

        // 連続ログインボーナス演出用管理クラス
        private Continuous                                  _continuous = new Continuous();

        // ロード用リスト（各ログインボーナスのファイル、デフォルトエフェクトファイル）
        private List<string>                                _loadList = new List<string>();

        // リソーステクスチャ辞書（配布ログインボーナス）
        private Dictionary<string, Texture>                 _bgTexDic = new Dictionary<string, Texture>();
        /// <summary>
        /// Keyed by thumbnail name. Names are deduplicated before insertion, because Dictionary.Add
        /// throws on a repeated key.
        /// </summary>
        private Dictionary<string, Texture>                 _rewardTexDic = new Dictionary<string, Texture>();

        // エフェクト実体参照用辞書
        private static readonly string[]                    _effectNameTable =
            {
                "cmn_login_icon_1",
                "cmn_login_icon_2",
                "cmn_login_icon_3"
            };
        /// <summary>
        /// Filled in Initialize with the index i cast to EffectType, so the order of
        /// _effectNameTable must match ICON_1 to ICON_3.
        /// </summary>
        private Dictionary<EffectType, GameObject>          _effectDic = new Dictionary<EffectType, GameObject>();


        #region プロパティ
        //==============================================================
        //! @brief  通常ログインボーナス及び連続ログインボーナスで使用する、
        //! 共通部分の操作角を保持しているクラスを返す
        //==============================================================
        public Common CommonParts   { get { return _common; } }

        //==============================================================
        //! @brief  通常ログインボーナスおよび連続ログインボーナスで使用する、
        //! 報酬表示部分の挙動を操作するクラスを返す
        //==============================================================
        public Item   ItemParts     { get { return _parts_item; } }
        #endregion


        //==============================================================
        //! @brief  初回起動時処理
        //==============================================================
        public override void onFirstStart()
        {
            base.onFirstStart();
        }

        //==============================================================
        //! @brief  開始時処理
        //==============================================================
        protected override void onOpen()
        {
            base.onOpen();

            // onOpen returns at once; the screen's work goes on in the coroutine.
            StartCoroutine(OpenRoutine());
        }

        //==============================================================
        //! @brief  開始時処理
        //==============================================================
        private IEnumerator OpenRoutine()
        {
            // 初期化処理
            yield return StartCoroutine(Initialize());

            // 実行処理
            yield return StartCoroutine(Execute());

            // 画面終了処理
            // マイページへ
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, null);
        }

        //==============================================================
        //! @brief  終了時処理
        //==============================================================
        protected override void onClose()
        {
            // The Destroy called next is this class's private method, which releases the loaded
            // assets; it is not UnityEngine.Object.Destroy.
            base.onClose();

            // 破棄処理
            Destroy();
        }

        //==============================================================
        //! @brief  初期化処理
        //==============================================================
        private IEnumerator Initialize()
        {
            // 各ログインボーナスのロードデータを保持
            _loadData = Data.Load.data;
            // The normal data is used without a null check, while the consecutive data may be null
            // and is guarded by _isExistContinuous. The special list may be empty but is indexed
            // as non-null.
            var normalData = _loadData._normalLoginBonusData;
            var continuousData = _loadData._continuousLoginBonusData;
            var specialDataList = _loadData._specialLoginBonusDataList;

            // 各フラグ類初期化
            _isExistContinuous = (continuousData != null);
            _isSkipped = false;     // 各ログインボーナス実行前にリセット
            _isTouched = false;     // 各ログインボーナス実行後にリセット

            // コールバック登録
            _common.SetCallbackToSkipBtn(Skipped);
            _normal.SetCallbackToBgCollider(Touched);
            _special.SetCallbackToBgCollider(Touched);

            // テクスチャロード用辞書に含めるキーをリストに収集
                // 背景テクスチャ
            var bgImageNameList = new List<string>();
                    // 通常ログインボーナス
            normalData.ConvertJsonData();
            // ConvertJsonData is called on each data object before its BgImageName or RewardList
            // is read.
            bgImageNameList.Add(normalData.BgImageName);

                // 報酬アイコンテクスチャ
            var rewardThumbnailList = new List<string>();
                    // 通常ログインボーナス
            rewardThumbnailList.AddRange(normalData.RewardList.Select(x => x.UserGoodsData.Thumbnail));
                    // 連続ログインボーナス
            if (_isExistContinuous)
            {
                continuousData.ConvertJsonData();
                rewardThumbnailList.AddRange(continuousData.RewardList.Select(x => x.UserGoodsData.Thumbnail));
            }
                    // 配布ログインボーナス
            for (int i = 0; i < specialDataList.Count; i++)
            {
                var specialData = specialDataList[i];
                specialData.ConvertJsonData();
                bgImageNameList.Add(specialData.BgImageName);
                rewardThumbnailList.AddRange(specialData.RewardList.Select(x => x.UserGoodsData.Thumbnail));
            }

            var resMgr = Cute.Toolbox.ResourcesManager;

            // 退避
            bgImageNameList = bgImageNameList.Distinct().ToList();
            // Paths built with isFetch false go into _loadList for the group load and for
            // RemoveAssetGroup in Destroy. The isFetch true form is used later to fetch each
            // loaded object.
            _loadList.AddRange(bgImageNameList.Select(x => resMgr.GetAssetTypePath(x, Cute.ResourcesManager.AssetLoadPathType.Background, false)));

            // 退避
            rewardThumbnailList = rewardThumbnailList.Distinct().ToList();
            _loadList.AddRange(rewardThumbnailList.Select(x => resMgr.GetAssetTypePath(x, Cute.ResourcesManager.AssetLoadPathType.Item, false)));

            // デフォルトエフェクトパスを退避
            _loadList.AddRange(_effectNameTable.Select(x => resMgr.GetAssetTypePath(x, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false)));


            // リソースロード
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadList, null, true));


            // 各テクスチャを辞書に登録
            bgImageNameList.ForEach(x => {
                    // The as cast means an asset that is not a Texture is stored as null instead
                    // of throwing.
                    _bgTexDic.Add(x, resMgr.LoadObject(resMgr.GetAssetTypePath(x, Cute.ResourcesManager.AssetLoadPathType.Background, true)) as Texture);
            });

            rewardThumbnailList.ForEach(x => {
                _rewardTexDic.Add(x, resMgr.LoadObject(resMgr.GetAssetTypePath(x, Cute.ResourcesManager.AssetLoadPathType.Item, true)) as Texture);
            });

            // エフェクトモデルを生成
            int lockCount = 0;
            // lockCount counts pending async callbacks. Each effect's shader change and each of
            // the two sound loads increments it before starting and decrements it in its callback,
            // and the wait loop below lasts until it is zero. Three effects plus two sounds bring
            // it to 5, which drains back to 0.
            for (int i = 0; i < _effectNameTable.Length; i++)
            {
                // リソース参照
                var loadedObj = resMgr.LoadObject(resMgr.GetAssetTypePath(_effectNameTable[i], Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject;

                // 生成
                var obj = NGUITools.AddChild(_effectRoot, loadedObj);

                // インデックスと紐づけて登録
                _effectDic.Add((EffectType)i, obj);

                // Incremented before SetUIParticleShader is called, so a callback that runs
                // immediately still brings the count back to where it was.
                lockCount ++;

                // シェーダを変更
                _loadList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(obj, () => {
                    lockCount --;
                }, false, false));
            }


            // The strings returned by the effect and sound loads are added to _loadList, so
            // Destroy passes them to RemoveAssetGroup as well.
            lockCount ++;
            // チャプターのsefile取得
            _loadList.Add(GameMgr.GetIns().GetSoundMgr().LoadSe(AreaSelectUI.CUESHEETNAME_MAP, () => {
                lockCount --;
            }));

            lockCount ++;
            // ログインボーナスのsefile取得
            _loadList.Add(GameMgr.GetIns().GetSoundMgr().LoadSe("se_login", () => {
                lockCount --;
            }));

            // シェーダ変更の終了を待つ
            while (lockCount > 0)
            {
                // Despite the comment above, this wait also covers the two sound loads, not only
                // the shader changes.
                yield return null;
            }

            // 画面遷移演出を終了
            UIManager.GetInstance().OnReadyViewScene();
        }

        //==============================================================
        //! @brief  実行処理
        //==============================================================
        private IEnumerator Execute()
        {

            // 音を鳴らす
            // title系のBGMがバッティングしていたら、タイトルのBGM（通常）を止める
            SoundMgr soundManager = GameMgr.GetIns().GetSoundMgr();
            // The title BGM is stopped over the same 0.5 seconds as the black-screen fade, but
            // only while the special title track is playing.
            if (soundManager.IsPlayBGM(Bgm.BGM_TYPE.TITLE_SPECIAL))
            {
                soundManager.Stop_Play_BGM(Bgm.BGM_TYPE.TITLE, null, BLACK_SCREEN_FADEOUT_TIME);
            }

            // 表示物調整
            _common.gameObject.SetActive(true);
            _normal.gameObject.SetActive(true);
            _special.gameObject.SetActive(false);

            // 通常ログインボーナス構築
            _normal.Build(this, _loadData._normalLoginBonusData);

            // コモン部活性化
            _common.ActivateSkipBtn();
            _common.InactivateTouchObject();

            // 黒いスクリーンをつけて、画面遷移のフェード終了後にフェードアウトする
            _normal.InactivateBgCollider();
            // The screen starts fully black and stays that way until the scene-change fade ends,
            // then fades out over 0.5 seconds and is turned off.
            _blackScreenRoot.SetActive(true);
            _blackScreenSprite.alpha = 1.0f;

            var uiMgr = UIManager.GetInstance();
            while(uiMgr.isFading())
            {
                yield return null;
            }

            TweenAlpha.Begin(_blackScreenSprite.gameObject, BLACK_SCREEN_FADEOUT_TIME, 0.0f);
                                 
            yield return new WaitForSeconds(BLACK_SCREEN_FADEOUT_TIME);
            _blackScreenRoot.SetActive(false);
            

            // 通常ログインボーナス実行
            _normal.Execute();

            // 演出が終了するまで待つ
            while (!_normal.IsEnd() && !_isSkipped)
            {
                // The wait ends when the normal sequence finishes or when the skip button is
                // pressed.
                yield return null;
            }

            // 後処理
            _common.InactivateSkipBtn();

            // スキップされていない
            if (! _isSkipped)
            {
                // タッチ可能状態にして、タッチするまで待つ
                _common.ActivateTouchObject();
                _normal.ActivateBgCollider();

                // Only reached without a skip; the player has to tap the background before the
                // next bonus starts.
                while (! _isTouched)
                {
                    yield return null;
                }
                // Cleared right away so this tap does not end the touch wait of a later special
                // bonus.
                _isTouched = false;

                // タッチ不可状態に戻す
                _common.InactivateTouchObject();
                _normal.InactivateBgCollider();
            }

            // スキップされた状態
            else
            {
                // Cleared so each later bonus needs its own skip press; a skipped bonus calls End
                // and gets no touch wait.
                _isSkipped = false;
                _normal.End();

            }


            // 連続ログインボーナスあり
            if (_isExistContinuous)
            {
                // 演出構築
                _continuous.Build(this, _loadData._continuousLoginBonusData);

                // 演出実行
                _continuous.Execute();

                // 演出が終了するまで待つ
                while (! _continuous.IsEnd())
                {
                    // The skip button has been off since the normal bonus ended, so only the
                    // closing of every reward dialog ends this pass.
                    yield return null;
                }
            }


            // 配布ログインボーナス
            for (int i = 0; i < _loadData._specialLoginBonusDataList.Count; i++)
            {
                // Each special bonus is swapped in behind a fade. The fade closes, effects are
                // hidden, the special part is rebuilt and the skip button shown, there is a
                // 0.2-second pause, and the fade reopens. After that comes the same end-or-skip
                // wait and touch wait used for the normal bonus.
                bool isFading = true;
                uiMgr.CreatFadeClose(() => { isFading = false; });
                while (isFading)
                {
                    yield return null;
                }

                // エフェクトを非表示にする
                StopAllEffect();

                // オブジェクト構築
                _normal.gameObject.SetActive(false);
                _special.gameObject.SetActive(true);

                // Built while the screen is covered by the closed fade, so the rebuild is not
                // visible.
                _special.Build(this, _loadData._specialLoginBonusDataList[i]);

                // スキップボタンだけ有効化
                _common.ActivateSkipBtn();

                // タッチオブジェクトは無効化
                _special.InactivateBgCollider();

                yield return new WaitForSeconds(WAIT_TIME_BEFORE_FADEIN);

                isFading = true;
                uiMgr.CreatFadeOpen(() => { isFading = false; });
                while (isFading)
                {
                    yield return null;
                }


                _special.Execute();

                // 演出が終了するまで待つ
                while (! _special.IsEnd() && !_isSkipped)
                {
                    yield return null;
                }

                // 後処理
                _common.InactivateSkipBtn();

                // スキップされていない
                if (!_isSkipped)
                {
                    // タッチ可能状態にして、タッチするまで待つ
                    _common.ActivateTouchObject();
                    _special.ActivateBgCollider();

                    while (!_isTouched)
                    {
                        yield return null;
                    }
                    _isTouched = false;

                    // タッチ不可状態に戻す
                    _common.InactivateTouchObject();
                    _special.InactivateBgCollider();
                }

                // スキップされた状態
                else
                {
                    _isSkipped = false;
                    _special.End();

                }

            }
        }

        //==============================================================
        //! @brief  破棄処理
        //==============================================================
        private void Destroy()
        {
            // ロードしたリソースを破棄する
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);
            // Emptied after RemoveAssetGroup so a later Initialize starts with an empty load list
            // and empty dictionaries; Add would otherwise throw on keys already present.
            _loadList.Clear();
            _bgTexDic.Clear();
            _rewardTexDic.Clear();
            _effectDic.Clear();

            // 各配布ログインボーナス管理クラスの破棄処理
            _normal.Destroy();
            _special.Destroy();
        }

        //==============================================================
        //! @brief  タッチされた時処理
        //==============================================================
        private void Touched()
        {
            // The touch and skip handlers only set flags and play a sound; the Execute loops act
            // on those flags.
            _isTouched = true;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT);
        }


        //==============================================================
        //! @brief  スキップボタンを押した時処理
        //==============================================================
        private void Skipped()
        {
            _isSkipped = true;
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        }

        //==============================================================
        //! @brief  背景テクスチャを返す
        //==============================================================
        public Texture GetBgTexture(string bgImageName)
        {
            // The indexer throws KeyNotFoundException for a name that Initialize did not load.
            return _bgTexDic[bgImageName];
        }

        //==============================================================
        //! @brief  報酬テクスチャを返す
        //==============================================================
        public Texture GetRewardTexture(string thumbnailName)
        {
            return _rewardTexDic[thumbnailName];
        }

        //==============================================================
        //! @brief  ログインボーナスの種類に存在するエフェクトアイコンを返す
        //==============================================================
        public GameObject GetEffect(EffectType type)
        {
            // Only ICON_1 to ICON_3 are registered; MAX has no entry and would throw here.
            return _effectDic[type];
        }

        //==============================================================
        //! @brief  エフェクトをすべて非表示にする
        //==============================================================
        private void StopAllEffect()
        {
            // Deactivates the effects without destroying them, so GetEffect still returns the same
            // objects afterwards.
            foreach (var effectElem in _effectDic.Values)
            {
                effectElem.SetActive(false);
            }
        }

        //==============================================================
        //! @brief  報酬ダイアログを表示する
        //==============================================================
        public DialogBase CreateRewardDialog(
            string title,
            Wizard.Scripts.Network.Data.TaskData.Arena.Reward reward,
            Action callbackOnClose
        ){
            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(title);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            // The close callback is how Continuous learns that a reward dialog was dismissed.
            dialog.OnClose = callbackOnClose;

            // パーツ作成
            var rewardObj = NGUITools.AddChild(dialog.gameObject, _parts_rewardDialog.gameObject);
            var rewardDialog = rewardObj.GetComponent<RewardBase>();

            // 報酬を追加
            rewardDialog.AddReward(reward);
            rewardDialog.EndCreate();

            return dialog;
        }


        /// <summary>
        /// The values also serve as indexes into _effectNameTable, and MAX equals the table length,
        /// 3.
        /// </summary>
        public enum EffectType
        {
            ICON_1,
            ICON_2,
            ICON_3,
            MAX,
        }
    }
}
