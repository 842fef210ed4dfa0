/*
 * Shows the colosseum reward box for the current win count and, while battles remain, the box one
 * more win would give, then plays an opening animation for the current box. Init reads the shared
 * colosseum data to pick box sprites and reward labels, and collapses the view to a single box
 * once the run has ended. OpenBox is a coroutine that loads the grade's effect and attaches it to
 * the box, slides and hides the box, plays the effect, then calls the caller's end action. An
 * overlay collider and a disabled back key block input from the start of OpenBox until after the
 * final wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Cute;
using static Cute.Toolbox;


/// <summary>
/// 報酬ボックスの表示ロジック.
/// </summary>
public class ColosseumUIRewardBox : MonoBehaviour
{
    /// <summary>現在のボックスの表示root.</summary>
    [SerializeField]
    private GameObject _nowRewardRoot = null;

    /// <summary>次のボックスの表示root.</summary>
    [SerializeField]
    private GameObject _nextRewardRoot = null;

    ///<summary>ボックスの間にある矢印オブジェクト.</summary>
    [SerializeField]
    private GameObject _arrowObject = null;

    /// <summary>現在のボックスsprite.</summary>
    [SerializeField]
    private UISprite _nowBoxSprite = null;

    /// <summary>次のボックスsprite.</summary>
    [SerializeField]
    private UISprite _nextBoxSprite = null;

    /// <summary>選択時のイベント表示用label root.</summary> 
    [SerializeField]
    private GameObject _nowBoxTitleLabelRoot = null;

    /// <summary>不透明コライダー.</summary>
    [SerializeField]
    private GameObject _notColliderObject = null;

    /// <summary>現在のボックスの獲得アイテムlabel.</summary>
    [SerializeField]
    private UILabel _nowGetLabel = null;

    /// <summary>次のボックスの獲得アイテムlabel.</summary>
    [SerializeField]
    private UILabel _nextGetLabel = null;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Init()
    {
        // データ取得.
        var colossData = Data.ArenaData.ColosseumData;
        var systemTextData = Data.SystemText;

        // gameobjectの有効化.
        gameObject.SetActive(true);
        // The input-blocking overlay stays off here; only OpenBox turns it on.
        _notColliderObject.SetActive(false);

        // 戦績から勝敗数を求める.
        int battleResultNum = colossData.BattleResultList.Count;
        
        // Losses are derived as battles fought minus wins, e.g. 5 results with 3 wins gives 2
        // losses.
        int currentWinNum = colossData.WinBattleNum;
        int currentLoseNum = battleResultNum - currentWinNum;
        bool isLoseNumIsZero = currentLoseNum == 0;

        // BoxGradeList is indexed by win count, so it must hold an entry for every reachable
        // WinBattleNum; the sprite suffix is the grade minus one, zero-padded, e.g. grade 3 gives
        // box_2pick_02_close.
        _nowBoxSprite.spriteName = string.Format("box_2pick_{0}_close", (colossData.BoxGradeList[currentWinNum] - 1).ToString("00"));

        // The next box is looked up only while battles remain, so BoxGradeList[currentWinNum + 1]
        // is never read once all battles are fought.
        if (battleResultNum < colossData.BattleMax)
        {
            _nextBoxSprite.spriteName = string.Format("box_2pick_{0}_close", (colossData.BoxGradeList[currentWinNum + 1] - 1).ToString("00"));
        }

        _nowGetLabel.text = systemTextData.Get("Colosseum_0089");
        bool isFinalRound = colossData.IsFinalRound();
        // The next box gets Colosseum_0091 only in the final round, with exactly one battle left
        // and no losses so far; every other case gets Colosseum_0090.
        if (isFinalRound && battleResultNum + 1 == colossData.BattleMax && isLoseNumIsZero == true)
        {
            _nextGetLabel.text = systemTextData.Get("Colosseum_0091");   
        }
        else
        {
            _nextGetLabel.text = systemTextData.Get("Colosseum_0090");   
        }

        // 最終報酬なら、報酬表示を最終報酬のみにする.
        if (battleResultNum == colossData.BattleMax || (isFinalRound && currentLoseNum >= colossData.FinalRoundEliminateCount))
        {
            // The run counts as over when every battle is fought or the final round's loss limit
            // is reached; then only the current box is shown, with no arrow and no next box.
            _nowRewardRoot.SetActive(true);
            _nextRewardRoot.SetActive(false);
            _arrowObject.SetActive(false);
            
            if (isFinalRound)
            {
                // A final round ended with zero losses shows Colosseum_0091 on the current box;
                // any other ending, final round or not, shows Arena_0028.
                if (isLoseNumIsZero)
                {
                    _nowGetLabel.text = systemTextData.Get("Colosseum_0091");   
                }
                else
                {
                    _nowGetLabel.text = systemTextData.Get("Arena_0028");   
                }
            }
            else
            {
                _nowGetLabel.text = systemTextData.Get("Arena_0028");   
            }
        }
    }

    /// <summary>
    /// ボックスの開封を開始する.
    /// </summary>
    /// <returns>開封処理のコルーチン.</returns>
    /// <param name="inLoadAssetList">使用するアセットのグループ.</param>
    /// <param name="inEndAction">終了後に呼ぶAction.</param>
    public IEnumerator OpenBox(List<string> inLoadAssetList, System.Action inEndAction)
    {
        var colossData = Data.ArenaData.ColosseumData;
        // 入力無効の不透明コライダーをONにする.
        _notColliderObject.SetActive(true);
        // Disabled together with the overlay above; both are turned back on only after the last
        // wait and the end action.
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;


        // どの開封エフェクトを流すか決める.
        List<string> loadList = new List<string>();

        // assetload先を分ける.
        string effectNameFormat = colossData.IsSpecialMode == false ? "cmn_arena_treasure_{0}" : "cmn_arena_treasure_gp_{0}";
        // Uses the grade at the current win count, the same entry Init used for the current box
        // sprite; special mode only switches the name prefix.
        string loadEffectName = string.Format(effectNameFormat, colossData.BoxGradeList[colossData.WinBattleNum]);

        loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));


        // エフェクトを読み込む.
        yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
        // The loaded path is appended to the caller's list, so after this call the caller holds
        // every asset path this method loaded.
        inLoadAssetList.AddRange(loadList);

        // エフェクトを開封するボックスの子オブジェクトに追加する.
        GameObject tresureEffectObject = Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject);
        // Parented to the current box at its local origin so the effect plays where the box sits,
        // including after the box moves.
        tresureEffectObject.transform.SetParent(_nowBoxSprite.gameObject.transform);
        tresureEffectObject.transform.localPosition = Vector3.zero;

        // Asset paths returned by the shader setup are also appended to the caller's list.
        inLoadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(tresureEffectObject));

        // とりあえずエフェクトを非表示にしておく.
        tresureEffectObject.SetActive(false);

        // 矢印を非表示にする.
        _arrowObject.SetActive(false);

        // 次のボックスとタイトルを非表示にする.
        _nextRewardRoot.SetActive(false);
        _nowBoxTitleLabelRoot.SetActive(false);
        // 選択したボックスの移動をする.
        iTween.MoveTo(_nowBoxSprite.gameObject, iTween.Hash("position", new Vector3(175f, 0f, 0f), "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);

        // 移動が終わるまで待機.
        yield return new WaitForSeconds(1f);

        // 開かれたボックスを非表示にする.
        _nowBoxSprite.enabled = false;

        // 開封エフェクトの再生.
        tresureEffectObject.SetActive(true);
        // Gives the effect 2.5 s to play before the end action runs.
        yield return new WaitForSeconds(2.5f);

        // 終了時に処理する.
        inEndAction();
        // Input is restored only after inEndAction returns.
        _notColliderObject.SetActive(false);
        GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
    }
}
