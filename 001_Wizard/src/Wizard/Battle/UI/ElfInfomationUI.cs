/*
 * Builds a class-information panel that shows a player's TurnPlayCardCount, and shows an alert
 * while its button is held. LoadResources queues the panel's creation after the base resources in
 * a sequential VFX player. That step wires press and release to ShowAlert and HideAlert, sets the
 * label to 0 and leaves the panel hidden. SetUpEvent refreshes the count after a card is played,
 * when a spell is played and when the turn end finishes. ShowInfomation refreshes from enp and
 * then activates the panel. UpdatePlayCount does nothing until the queued step has created the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
namespace Wizard.Battle.UI{
/// <summary>
/// エルフ用情報UI
/// </summary>
public class ElfInfomationUI : ClassInfomationUIBase
{
    /// <summary>
    /// 人数表示用ラベルのアセットパス
    /// </summary>
    private const string PLAY_COUNT_LABEL_PATH = "Label";
    /// <summary>
    /// 人数表示用ラベル
    /// </summary>
    private UILabel _playCountLabel;

    /// <summary>
    /// 自クラス所属BattlePlayerViewインスタンス
    /// </summary>
    BattlePlayerViewBase _SelfBattlePlayerView = null;
    /// <summary>
    /// 初期生成
    /// </summary>
    /// <param name="battlePlayerBase">BattlePlayerインスタンス</param>
    public ElfInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase){
        // The view is kept only so ShowAlert can check whether the player can currently touch the
        // screen.
        _SelfBattlePlayerView = battlePlayerView;
    }
    /// <summary>
    /// 情報UIを表示
    /// </summary>
    public override void ShowInfomation(bool playEffect)
    {
        base.ShowInfomation(true);
        // The count is read from enp before activation, not from the player passed to SetUpEvent.
        UpdatePlayCount(enp);

        // The panel exists only after the queued creation step in LoadResources has run.
        if (_infomationUI != null){
            _infomationUI.SetActive(true);
        }
    }
    /// <summary>
    /// 情報UIを非表示
    /// </summary>
    public override void HideInfomation()
    {
        base.HideInfomation();
        _infomationUI.SetActive(false);
    }
    /// <summary>
    /// アラートを表示
    /// </summary>
    protected override void ShowAlert(){
        //操作可能状態でなければ処理を終了させる
        if (_SelfBattlePlayerView.IsTouchable()){
            // The alert shows only while the view accepts touches. Otherwise pressing does
            // nothing.
            AlertReset("Battle_0452");
        }
    }
    /// <summary>
    /// アラートを非表示
    /// </summary>
    protected override void HideAlert()
    {
        // If no alert has been created yet, a button release does nothing.
        if (_alertObject != null){
            _alertObject.SetActive(false);
        }

    }
    /// <summary>
    /// VFXファイルを読み込む
    /// </summary>
    /// <param name="parent">親</param>
    /// <param name="isPlayer">ユーザー</param>
    public override VfxBase LoadResources(Transform parent, bool isPlayer)
    {
        // The base resources play first and the panel creation second. Nothing is built until the
        // caller plays the returned player.
        var player = SequentialVfxPlayer.Create();
        //VfxPlayerを追加
        player.Register(base.LoadResources(parent, isPlayer));
        player.Register(InstantVfx.Create(() => {
            //スプライトを生成
            GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_1");
            _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_1"));

            _infomationUI.transform.parent = parent;
            _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);

            //情報ボタンに処理を追加
            _informationButton = _infomationUI.GetComponent<WizardUIButton>();
            _informationButton.onPress.Add(new EventDelegate(ShowAlert));
            _informationButton.onRelease.Add(new EventDelegate(HideAlert));

            //各ラベルを初期化
            _playCountLabel = _infomationUI.transform.Find(PLAY_COUNT_LABEL_PATH).gameObject.GetComponent<UILabel>();

            //プレイ枚数の初期値をセット
            _playCountLabel.text = "0";

            //アトラス設定
            List<GameObject> gameObjectList = new List<GameObject>();
            gameObjectList.Add(_infomationUI);
            // The atlas is attached to the whole panel hierarchy.
            UIManager.GetInstance().AttachAtlas(gameObjectList,true);
            
            // The panel is created hidden, and ShowInfomation makes it visible.
            _infomationUI.SetActive(false);

        }));
        return player;
    }
    
    /// <summary>
    /// イベント設定
    /// </summary>
    /// <param name="player">Battle用プレイヤー</param>
    public override void SetUpEvent(BattlePlayerBase player) {
        base.SetUpEvent(player);
        // Each SetUpEvent call adds three handlers, all reading the count from the player passed
        // in.
        player.OnAddPlayCardAfterEvent += () => {
            UpdatePlayCount(player);
        };
        player.OnSpellPlayEvent += (card) => {
            UpdatePlayCount(player);
        };
        // OnTurnEndFinish handlers return a VfxBase, so this one passes on the result of
        // UpdatePlayCount.
        player.OnTurnEndFinish += () => {
            return UpdatePlayCount(player);
        };

    }
    
    /// <summary>
    /// 再生成時処理
    /// </summary>
    public override void Recovery()
    {
        base.Recovery();
        
        //非表示になってる
        _infomationUI.SetActive(false);
        
        // Whatever its state before, the panel ends active after recovery.
        _infomationUI.SetActive(true);

    }
    
    /// <summary>
    /// 情報UIの表記更新
    /// </summary>
    VfxBase UpdatePlayCount(BattlePlayerBase battlePlayer){
        if (_infomationUI != null){
            // For example, a TurnPlayCardCount of 3 sets the label to "3".
            _playCountLabel.text = battlePlayer.TurnPlayCardCount.ToString();
        }
        // Returns NullVfx.GetInstance() whether or not the label was updated.
        return NullVfx.GetInstance();
    }
}
}
