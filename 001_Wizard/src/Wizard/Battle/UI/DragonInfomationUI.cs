/*
 * Builds a class-information panel whose labels compare enp.PpTotal with 7, and shows an alert
 * while its button is held. LoadResources queues the panel's creation after the base resources in
 * a sequential VFX player. That step wires the button's press and release to ShowAlert and
 * HideAlert and leaves the panel hidden. ShowInfomation then activates it and refreshes the
 * labels. SetUpEvent hooks UpdateAwakeCount to PP changes, so the remaining count and the chain
 * sprite follow PP. The panel fields are only set once the queued step has run, so the code that
 * uses them checks for null or assumes it has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
namespace Wizard.Battle.UI{
/// <summary>
/// ドラゴン用情報UI
/// </summary>
public class DragonInfomationUI : ClassInfomationUIBase
{
    /// <summary>
    /// 自クラス所属BattlePlayerViewインスタンス
    /// </summary>
    BattlePlayerViewBase _SelfBattlePlayerView = null;
    /// <summary>
    /// 条件1ラベル
    /// </summary>
    private UILabel _label1;
    /// <summary>
    /// 条件2ラベル
    /// </summary>
    private UILabel _label2;
    /// <summary>
    /// 錠前アイコン
    /// </summary>
    private GameObject _chainSprite;
    /// <summary>
    /// 初期生成
    /// </summary>
    /// <param name="battlePlayerBase">BattlePlayerインスタンス</param>
    public DragonInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase){
        // The view is kept only so ShowAlert can check whether the player can currently touch the
        // screen.
        _SelfBattlePlayerView = battlePlayerView;
    }
    /// <summary>
    /// 情報UIを表示
    /// </summary>
    public override void ShowInfomation(bool playEffect) {
        // The base call is always given true, whatever playEffect holds.
        base.ShowInfomation(true);
        _infomationUI.SetActive(true);
        // Refreshing after activation brings the labels in line with the current enp.PpTotal.
        UpdateAwakeCount();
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
    protected override void ShowAlert()
    {
        //操作可能状態でなければ処理を終了させる
        if (!_SelfBattlePlayerView.IsTouchable()) return;
    
        //顕現条件に応じたアラートを表示する
        if (enp.PpTotal < 7) AlertReset("Battle_0455");
        else AlertReset("Battle_0456"); 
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
        // The returned player runs the base resources first and the panel creation second. Nothing
        // is built until the caller plays it.
        var player = SequentialVfxPlayer.Create();
        //VfxPlayerを追加
        player.Register(base.LoadResources(parent, isPlayer));
        // Creation is wrapped in an InstantVfx so it runs as one step of the sequence.
        player.Register(InstantVfx.Create(() => {
            //スプライトを生成
            GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_4");
            // The prefab is loaded by path and instantiated as a child of parent through
            // NGUITools.AddChild.
            _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_4"));

            _infomationUI.transform.parent = parent;
            // The position depends on whether this panel belongs to the user's side.
            _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);

            //情報ボタンに処理を追加
            _informationButton = _infomationUI.GetComponent<WizardUIButton>();
            // Press shows the alert and release hides it, so the alert stays up only while the
            // button is held.
            _informationButton.onPress.Add(new EventDelegate(ShowAlert));
            _informationButton.onRelease.Add(new EventDelegate(HideAlert));

            // Label_1 and Label_2 must exist as children of the prefab root. Otherwise Find
            // returns null and the gameObject access throws.
            _label1 = _infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
            _label2 = _infomationUI.transform.Find("Label_2").gameObject.GetComponent<UILabel>();


            //ラベルの文章をセット
            _label1.text = Data.SystemText.Get("Battle_0438");
            _label1.gameObject.SetActive(true);

            // The starting text of 7 matches what UpdateAwakeCount shows when enp.PpTotal is 0.
            _label2.text = "7";
            _label2.gameObject.SetActive(true);
            //スプライト
            _chainSprite = _infomationUI.transform.Find("ChainSprite").gameObject;
            _chainSprite.SetActive(true);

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
        // Each SetUpEvent call adds a handler that refreshes the labels on every PP change.
        player.OnChangePP += () => {
            UpdateAwakeCount();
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
    void UpdateAwakeCount(){
        // PP can change before the queued creation step has run. Until then there is nothing to
        // update.
        if (_infomationUI != null){
            // Worked example: with PpTotal 4, Label_2 shows 7 - 4 = 3, Label_1 is dimmed to half
            // alpha and the chain shows. At 7 or more, Label_1 goes to full opacity and the count
            // and chain hide.
            if(enp.PpTotal < 7){
                //プレイ条件不足時は灰色
                _label1.text = Data.SystemText.Get("Battle_0438");
                _label1.alpha = 0.5f;
                _label1.gameObject.SetActive(true);
                _label2.text = (7 - enp.PpTotal).ToString();
                _label2.gameObject.SetActive(true);
                _chainSprite.SetActive(true);
            } else {
                // Label_1 keeps the text set earlier, and only its alpha changes here.
                _label1.alpha = 1;
                _label2.gameObject.SetActive(false);
                _chainSprite.SetActive(false);                
            }
        }
    }
}
}
