/*
 * Shows short battle alerts in one shared NGUI dialogue owned by the battle manager. ShowAlert
 * picks a width and whether to animate. InfoAlertDialogueAction filters the request and picks
 * position, scale, depth and auto-hide. DialogueReposition writes the text, tweens the dialogue
 * with iTween and starts a coroutine that hides it after three seconds or on input. The current
 * type, the current text and a disconnect lock are shared by these methods: the lock makes the
 * disconnect alert block new alerts and resist hiding until OffNotHideAndNotCreate releases it,
 * while static helpers map types to system texts and pick why a card can't attack.
 */
using System.Collections;
using UnityEngine;
using Wizard;
/// <summary>
/// アラート文表示
/// </summary>
public class PanelMgr : MonoBehaviour
{
    /// <summary>
    /// 自動停止時間
    /// </summary>
    private const float AUTOSTOP_SEC_MAX = 3.0f;
    /// <summary>
    /// アラーと文のサイズ
    /// </summary>
    private const float SIZE_NORMAL = 1.0f;
    /// <summary>
    /// Used as the uniform X and Y scale of the dialogue, and DialogueReposition also uses it to
    /// tell small alerts from normal ones when choosing the font size.
    /// </summary>
    private const float SIZE_SMALL = 0.5f;
    /// <summary>
    /// 深さ
    /// </summary>
    private const int DEPTH_NORMAL = 42;
    /// <summary>
    /// Panel depth used only by the SelectChoiceCard prompt, which puts it at a lower depth than
    /// the normal alert value of 42.
    /// </summary>
    private const int DEPTH_CHOICE = 30;
    /// <summary>
    /// World-space Y positions for the selection prompts: SelectTargetCard sits at 0.52, the choice
    /// prompt at 0.65 and the multiple-target prompt highest at 0.77.
    /// </summary>
    private const float SELECT_POSITION_Y = 0.52f;
    private const float SELECT_OVER_POSITION_Y = 0.77f;
    private const float SELECT_CHOICE_Y = 0.65f;

    /// <summary>
    /// ShowAlert, InfoAlertDialogueAction and GetAlertTypeToText turn each value into a width,
    /// layout and text. None means no alert, and ShowAlert never draws it.
    /// </summary>
    public enum BattleAlertType
    {
        CannotPlay,//プレイ出来ません
        InPlayIsFull,//Ｎｏカードが多すぎます
        NotEnoughPp,//プレイポイントが足りません
        NoInPlayTarget,//選択するＮｏカードがありません
        GuardExisted,//守り状態のＮｏカードがいます
        EvoButDrunk,//進化したてのＮｏカードは進化出来ません
        CannotAttackNotHasGuard,//あなたがＮｏからクラスもいいです(Short)
        CannotAttackClass,//あなたがＮｏからクラスもいいです
        CannotAttackAmulet,//あなたがＮｏからアミレットもいいです
        CannotAttackTarget,//あなたがＮｏからそれ争ことはできません（５文以内）
        AlreadyAttackedThisTurn,// 攻撃しました
        CannotAttackOnSameTurn,// 攻撃を宣言したターンは攻撃出来ません
        CannotAttackGeneric,// 攻撃出来ません
        EmoteLimit,//エモートを使用出来る最大数に達しています。
        ContainRandomElement,//ランダム要素が含まれています
        NoSelectedEvolutionTarget,//進化使用不可能現在会話中
        NoSelectedEmotionIcon,//スキンセットが解除されている。
        SelectedEmotionIcon,//セットされたスキンアイコンセットしました。 
        SelectTargetCard,//効果対象を選択できます。
        SelectTargetCardOver,//複数対象を選択できます。
        SelectChoiceCard,//選択可能です。
        ElfInfomation,// Exist Noble
        RoyalInfomation,// Exist Enemy
        WitchInfomation,// First card played
        DragonInfomationNotAwake,//Turn 1 - Wyrm
        DragonInfomationAwake,//Turn >1 - Wyrm
        VampireInfomationNotRevenge,// Don't have 100 life on my half
        VampireInfomationRevenge,// Have 100 life on my half
        NecromanceInfomation,//Using EP1
        BishopInfomation,//Using EP3
        DisconnectInfomation,//Disconnect happened.
        DisconnectInfomationMulligan,//Disconnect happened during mulligan.
        None,
    }

    /// <summary>
    /// Seconds the current auto-stopping alert has been shown; set back to zero each time the
    /// auto-stop coroutine is restarted.
    /// </summary>
    private float _autoStopSec;
    /// <summary>
    /// Handle of the running auto-stop coroutine, kept so a new alert can stop the previous timer
    /// before starting its own.
    /// </summary>
    private Coroutine _autoStopCoroutine;
    /// <summary>
    /// Type of the alert last accepted. The EmoteLimit gate and Hide read it, and hiding the
    /// dialogue resets it to None.
    /// </summary>
    BattleAlertType _currentAlertType = BattleAlertType.None;
    /// <summary>
    /// Text now on screen. DialogueReposition ignores a request with the same text, and hiding
    /// clears it so that text can be shown again.
    /// </summary>
    string _currentText = string.Empty;
    //ネットワーク切断時に必ず表示されるアラートなので、
    //システム.もしくは誰か勝手に呼んだ場合でも消えないようにします
    //新しく表示する場合は、「_notHideAndNotCreate」=falseで上書きされるので、
    //表示を消すにはStopCoroutineをする必要あり。
    bool _notHideAndNotCreate = false;
    /// <summary>
    /// Owner of the shared AlertDialogue object and label; fetched once in Awake, so every method
    /// below relies on Awake having run first.
    /// </summary>
    BattleMgrBase _battleMgr;
    void Awake()
    {
        _battleMgr = BattleMgrBase.GetIns();
    }
    /// <summary>
    /// アラート文アクション
    /// </summary>
    /// <param name="AlertType"></param>
    /// <param name="PanelWidth"></param>
    /// <param name="anim"></param>
	public void InfoAlertDialogueAction(BattleAlertType AlertType, int PanelWidth, bool anim, bool isClass, string text)
    {
        // While the emote-limit alert is showing, emotion-icon alerts are dropped so they can't
        // replace it.
        if (_currentAlertType == BattleAlertType.EmoteLimit)
        {
            if (AlertType == BattleAlertType.NoSelectedEmotionIcon ||
                AlertType == BattleAlertType.SelectedEmotionIcon)
            {
                return;
            }
        }
        
        // Only the disconnect alert sets this flag, and until OffNotHideAndNotCreate clears it
        // every new alert stops here.
        if(_notHideAndNotCreate)
        {
            return;
        }
        
        // Recorded before drawing, even when DialogueReposition later skips the request because
        // the text is unchanged.
        _currentAlertType = AlertType;
        switch (AlertType)
        {
            //グレー色
            case BattleAlertType.CannotPlay://プレイ出来ません
            case BattleAlertType.InPlayIsFull://Ｎｏカードが多すぎます
            case BattleAlertType.NotEnoughPp://プレイポイントが足りません
            case BattleAlertType.NoInPlayTarget://選択するＮｏカードがありません
            case BattleAlertType.EvoButDrunk://進化したてのＮｏカードは進化出来ません
            case BattleAlertType.AlreadyAttackedThisTurn://既に攻撃しました
            case BattleAlertType.CannotAttackOnSameTurn://宣言したターンは攻撃出来ません
            case BattleAlertType.CannotAttackGeneric://攻撃出来ません
            case BattleAlertType.EmoteLimit://エモートを使用出来る最大数に達しています。
            case BattleAlertType.ElfInfomation://英傑は進化できない
            case BattleAlertType.RoyalInfomation://王の英霊は攻撃されない
            case BattleAlertType.WitchInfomation://黄昏の戦場では攻撃できない。
            case BattleAlertType.DragonInfomationNotAwake://ターン１なので、スペルが撃てない。
            case BattleAlertType.DragonInfomationAwake://ターン１でないので、スペルが撃てる。
            case BattleAlertType.VampireInfomationNotRevenge://共鳴ゲージ未達成
            case BattleAlertType.VampireInfomationRevenge://共鳴ゲージ達成済
            case BattleAlertType.NecromanceInfomation://EP1使用中
            case BattleAlertType.BishopInfomation://EP3使用中
                // Centred at full size and hidden again after AUTOSTOP_SEC_MAX seconds.
                DialogueReposition(0, 0, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                break;

            case BattleAlertType.ContainRandomElement://ランダム要素が含まれています
            case BattleAlertType.NoSelectedEmotionIcon://スキンセットが解除されている。

                // Drawn at half scale with isAutoStop false, so these stay until hidden or
                // replaced.
                DialogueReposition(0, 0, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.NoSelectedEvolutionTarget:
                // Same as the small alerts above but raised by 0.15.
                DialogueReposition(0, 0.15f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectedEmotionIcon://セットされたスキンアイコンセットしました。 
                // Uses the caller's text, because GetAlertTypeToText has no key for this type and
                // would return its placeholder; animation is forced off.
                DialogueReposition(0, 0, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectTargetCard://効果対象を選択できます。

                // Selection prompts take caller text, never animate and never auto-hide, so they
                // stay until Hide or AlertActionFalse removes them.
                DialogueReposition(0, SELECT_POSITION_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectTargetCardOver://複数対象を選択できます。

                DialogueReposition(0, SELECT_OVER_POSITION_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_NORMAL);
                break;
            case BattleAlertType.SelectChoiceCard://選択可能です。
                // Of the prompts, only this one uses DEPTH_CHOICE, and it is the only type
                // ShowAlert lets through while watching a battle.
                DialogueReposition(0, SELECT_CHOICE_Y, text, 0, PanelWidth, false, false, SIZE_SMALL, DEPTH_CHOICE);
                break;
            //赤色 攻撃出来ない理由の表示
            case BattleAlertType.GuardExisted://守りのカードが存在する場合は攻撃出来ません
            case BattleAlertType.CannotAttackNotHasGuard://あなたが盤上Ｎｏからクラスのみ　　攻撃してもいいです(Short)
            case BattleAlertType.CannotAttackClass://あなたが盤上Ｎｏからクラスのみ　　攻撃してもいいです
            case BattleAlertType.CannotAttackAmulet://あなたがＮｏからアミレット＋クラスのみ　　攻撃してもいい
            case BattleAlertType.CannotAttackTarget://あなたがＮｏからそれ争ことはできません（５文以内）
                //クラス強制の場合、表示する位置を変える
                if (isClass == true)
                {
                    // Class-forced alerts sit top-left at (-0.8, 0.8); the others sit just above
                    // centre at (0.01, 0.58).
                    DialogueReposition(-0.8f, 0.8f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                    // Applied after DialogueReposition has run, so it takes effect even when that
                    // call returned early for unchanged text.
                    _battleMgr.AlertDialogueLabel.width = 400;
                }
                else
                {
                    DialogueReposition(0.01f, 0.58f, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, true, SIZE_NORMAL, DEPTH_NORMAL);
                }
                break;
            //ネットワーク切断で必ず表示されるアラート
            case BattleAlertType.DisconnectInfomation:
                // The final true sets _notHideAndNotCreate and isAutoStop is false, so this alert
                // stays up and blocks all others until OffNotHideAndNotCreate is called.
                DialogueReposition(0, 0, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_NORMAL, DEPTH_NORMAL,true);
                break;
            //マリガン中のみ、Disconnectアラート表示
            case BattleAlertType.DisconnectInfomationMulligan:
                // Same text and layout as the plain disconnect alert, but without the lock, so it
                // can be hidden and replaced as usual.
                DialogueReposition(0, 0, GetAlertTypeToText(AlertType), 0, PanelWidth, anim, false, SIZE_NORMAL, DEPTH_NORMAL);
                break;
        }
    }

    /// <summary>
	/// アラート文取得
	/// </summary>
	/// <param name="AlertType"></param>
	/// <returns></returns>
	public static string GetAlertTypeToText(BattleAlertType AlertType)
    {
        // Each type maps to one key in the system text table; the two disconnect types share one
        // key, as do the two class-only attack types.
        var text = Data.SystemText;
        switch (AlertType)
        {
            case BattleAlertType.CannotPlay://プレイ出来ません
                return text.Get("Battle_0153");
            case BattleAlertType.InPlayIsFull://Ｎｏカードが多すぎます
                return text.Get("Battle_0154");
            case BattleAlertType.NotEnoughPp://プレイポイントが足りません
                return text.Get("Battle_0155");
            case BattleAlertType.GuardExisted://守りのカードが存在する場合は攻撃出来ません
                return text.Get("Battle_0156");
            case BattleAlertType.NoInPlayTarget://選択するＮｏカードがありません
                return text.Get("Battle_0157");
            case BattleAlertType.AlreadyAttackedThisTurn:// 攻撃しました
                return text.Get("Battle_0166");
            case BattleAlertType.CannotAttackOnSameTurn:// 攻撃を宣言したターンは攻撃出来ません
                return text.Get("Battle_0167");
            case BattleAlertType.CannotAttackGeneric:// 攻撃出来ません
                return text.Get("Battle_0168");
            case BattleAlertType.CannotAttackNotHasGuard:
            case BattleAlertType.CannotAttackClass:
                return text.Get("Battle_0159");
            case BattleAlertType.EvoButDrunk:
                return text.Get("Battle_0160");
            case BattleAlertType.CannotAttackAmulet:
                return text.Get("Battle_0169");
            case BattleAlertType.CannotAttackTarget:
                return text.Get("Battle_0162");
            case BattleAlertType.EmoteLimit://エモートを使用出来る最大数に達しています。
                return text.Get("Battle_0165");
            case BattleAlertType.ElfInfomation:
                return text.Get("Battle_0452");
            case BattleAlertType.RoyalInfomation:
                return text.Get("Battle_0453");
            case BattleAlertType.WitchInfomation:
                return text.Get("Battle_0454");
            case BattleAlertType.DragonInfomationNotAwake://ターン１なので、スペルが撃てない。
                return text.Get("Battle_0455");
            case BattleAlertType.DragonInfomationAwake://ターン１でないので、スペルが撃てる。
                return text.Get("Battle_0456");
            case BattleAlertType.VampireInfomationNotRevenge://共鳴ゲージ未達成
                return text.Get("Battle_0457");
            case BattleAlertType.VampireInfomationRevenge://共鳴ゲージ達成済
                return text.Get("Battle_0458");
            case BattleAlertType.NecromanceInfomation://EP1使用中
                return text.Get("Battle_0459");
            case BattleAlertType.BishopInfomation://EP3使用中
                return text.Get("Battle_0460");
            case BattleAlertType.ContainRandomElement://ランダム要素が含まれています
                return text.Get("Battle_0449");
            case BattleAlertType.NoSelectedEvolutionTarget:
                return text.Get("Battle_0447");
            case BattleAlertType.NoSelectedEmotionIcon:
                return text.Get("Battle_0448");
            case BattleAlertType.DisconnectInfomation:
            case BattleAlertType.DisconnectInfomationMulligan:
                return text.Get("Battle_0492");
            // None and the types whose text comes from the caller (SelectedEmotionIcon and the
            // three selection prompts) have no key and end here.
            default:
                return "error not text";
        }
    }

    /// <summary>
    /// アラート文
    /// </summary>
    /// <param name="PanelX"></param>
    /// <param name="PanelY"></param>
    /// <param name="txt"></param>
    /// <param name="spacing"></param>
    /// <param name="PanelWidth"></param>
    /// <param name="anim"></param>
    void DialogueReposition(float PanelX, float PanelY, string txt, int spacing, int PanelWidth, bool anim, bool isAutoStop = true ,float size = SIZE_NORMAL, int depth = DEPTH_NORMAL, bool notHideAndCreate = false)
    {
        // A repeat with the same text is ignored entirely, so it neither animates again nor
        // restarts the auto-stop timer.
        if (_currentText == txt) return;
        _currentText = txt;
        // Every accepted alert sets or clears the lock here; only the disconnect case passes true.
        _notHideAndNotCreate = notHideAndCreate;
        // All alerts share one dialogue object: its first label holds the text and its first
        // sprite gets the scale animation.
        NguiObjs obj = _battleMgr.AlertDialogue.GetComponent<NguiObjs>();

        //表示テキスト
        UILabel label = obj.labels[0];
        label.text = txt;
        label.spacingX = spacing;
        label.width = PanelWidth;
        // Normal alerts get font size 32 and small ones 42, which at their 0.5 scale shows at
        // about 21.
        label.fontSize = size == SIZE_NORMAL ? 32 : DEPTH_NORMAL;//32:大きい(接続が失われました,、再度接続をしています 接続を中止する。)　42:小さい(進化使用不可能現在会話中)
        obj.gameObject.SetActive(true);
        // Position is in world space, and the scale changes only X and Y, so SIZE_SMALL halves the
        // whole dialogue.
        obj.transform.position = new Vector3(PanelX, PanelY, 0);
        obj.transform.localScale = new Vector3(size, size, 1);

        // The depth is applied only if a UIPanel exists under the dialogue; otherwise the dialogue
        // keeps its current draw order.
        UIPanel panel = obj.transform.GetComponentInChildren<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }

        if (anim)
        {
            ///アニメーション
            //座標アニメーション　D:0.2秒 木が行く
            obj.transform.position = new Vector3(PanelX - 0.2f, PanelY, 0f);
            iTween.MoveTo(obj.gameObject, iTween.Hash("x", PanelX, "y", PanelY, "time", 0.2f, "easetype", iTween.EaseType.easeOutExpo));

            // A scale tween left on the sprite by an earlier alert is destroyed first so it can't
            // run against the new one.
            iTween tweenReturn = obj.sprites[0].GetComponent<iTween>();
            if (tweenReturn != null)
                DestroyImmediate(tweenReturn);

            //サイズアニメーション D: 0.3秒
            obj.sprites[0].transform.localScale = new Vector3(1, 2, 1);
            iTween.ScaleTo(obj.sprites[0].gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            // Without animation, position and sprite scale are set outright, undoing anything an
            // earlier animated alert left behind.
            obj.transform.position = new Vector3(PanelX, PanelY, 0f);
            obj.sprites[0].transform.localScale = new Vector3(1, 1, 1);
        }

        // Flags the NGUI label as changed so the new text, width and font size are redrawn.
        label.MarkAsChanged();

        //3秒後に自動消去
        if (isAutoStop)
        {
            // Restarts the timer each time an auto-stopping alert is accepted, so the new alert
            // gets its full three seconds.
            AutoStopAlertDialogue();
        }
    }

    /// <summary>
	/// アラート文の表示を停止
	/// </summary>
	public void AlertActionFalse()
    {
        // Does nothing while the disconnect lock is set, so neither the timer nor any other caller
        // can remove that alert.
        if (_notHideAndNotCreate) return;

        // Stops any running move or scale tweens on the dialogue and its children before hiding
        // it.
        iTween.Stop(_battleMgr.AlertDialogue, true);

        _battleMgr.AlertDialogue.SetActive(false);
        // Clearing type and text lets the same alert be shown again later.
        _currentAlertType = BattleAlertType.None;
        _currentText = string.Empty;
    }

    /// <summary>
    /// 「_notHideAndNotCreate」＝falseを解除
    /// </summary>
    public void OffNotHideAndNotCreate()
    {
        // Only releases the lock and does not hide anything; the disconnect alert stays until
        // AlertActionFalse runs or a new alert replaces it.
        _notHideAndNotCreate = false;
    }

    public void Hide(BattleAlertType alertType)
    {
        // Closes the dialogue only if it still shows this type, so a late hide request can't close
        // a newer alert.
        if (_currentAlertType == alertType)
        {
            AlertActionFalse();
        }
    }

    //------------------------------------------------------
    /// <summary>
    /// 自動停止を開始
    /// </summary>
    void AutoStopAlertDialogue()
    {
        // The elapsed-time field is shared, so it is zeroed and the old coroutine stopped before a
        // new one starts counting.
        _autoStopSec = 0;

        if (_autoStopCoroutine != null)
        {
            StopCoroutine(_autoStopCoroutine);
            _autoStopCoroutine = null;
        }

        _autoStopCoroutine = StartCoroutine(AutoStopAlertDialogueCoroutine());
    }

    /// <summary>
    /// 自動停止開始するコルーチン
    /// </summary>
    IEnumerator AutoStopAlertDialogueCoroutine()
    {
        // Runs once per frame while the dialogue is active; if something else hides it, the loop
        // ends by itself.
        while (_battleMgr.AlertDialogue.activeSelf)
        {
            // Any press closes the alert early, except while the custom mouse mode is in use.
            if (!BattleMgrBase.UseCustomMouse && GameMgr.GetIns().GetInputMgr().IsDown())
            {
                AlertActionFalse();
                yield break;
            }

            // Example: at 60 frames per second each step adds about 0.017, so the alert closes
            // after roughly 180 frames.
            _autoStopSec += Time.deltaTime;
            if (_autoStopSec >= AUTOSTOP_SEC_MAX)
            {
                // If the disconnect lock was set in the meantime, AlertActionFalse does nothing
                // and the coroutine still ends, leaving that alert on screen.
                AlertActionFalse();
                yield break;
            }

            yield return null;
        }
    }
    //---------------------------------------------------------------

    public static BattleAlertType GetCannotAttackAlertType(BattleCardBase attackCard)
    {
        // Checks run in order and the first match wins; a result of None is dropped by ShowAlert,
        // so no alert appears.
        if (!attackCard.IsSelfTurn)
        {
            return BattleAlertType.None;
        }
        else if (!attackCard.IsUnit)
        {
            return BattleAlertType.CannotAttackGeneric;
        }
        else if (attackCard.AttackableCount <= 0)
        {
            // Example: a unit on its own turn with AttackableCount 0 gets AlreadyAttackedThisTurn
            // even if it is also summon-drunk, because this check comes first.
            return BattleAlertType.AlreadyAttackedThisTurn;
        }
        else if (attackCard.IsSummonDrunkenness)
        {
            return BattleAlertType.CannotAttackOnSameTurn;
        }
        else if (!attackCard.AreCanAttackConditionsFulfilled)
        {
            return BattleAlertType.None;
        }
        // Reached by a unit that passes every earlier check and whose attack conditions are
        // fulfilled.
        return BattleAlertType.CannotAttackGeneric;
    }

    public void ShowAlert(BattleAlertType AlertType, bool isClass, string text = null)
    {
        // Spectators see only the choice prompt, and None is dropped in every case.
        if ((GameMgr.GetIns().IsWatchBattle && AlertType != BattleAlertType.SelectChoiceCard) ||
            AlertType == BattleAlertType.None)
        {
            return;
        }

        // Width 0 with animation on are the defaults for any type not listed below.
        int panelWidth = 0;
        bool anim = true;
        switch (AlertType)
        {
            case BattleAlertType.EvoButDrunk:
            case BattleAlertType.CannotAttackClass:
            case BattleAlertType.DisconnectInfomation:
            case BattleAlertType.DisconnectInfomationMulligan:
                panelWidth = 800;
                break;
            case BattleAlertType.NotEnoughPp:
            case BattleAlertType.GuardExisted:
            case BattleAlertType.CannotAttackNotHasGuard:
            case BattleAlertType.CannotAttackAmulet:
            case BattleAlertType.CannotAttackTarget:
            case BattleAlertType.AlreadyAttackedThisTurn:
            case BattleAlertType.CannotAttackOnSameTurn:
            case BattleAlertType.CannotAttackGeneric:
                panelWidth = 600;
                break;
            case BattleAlertType.CannotPlay:
            case BattleAlertType.NoInPlayTarget:
            case BattleAlertType.SelectedEmotionIcon:
                panelWidth = 800;
                break;
            case BattleAlertType.InPlayIsFull:
                panelWidth = 700;
                // InPlayIsFull and the three selection prompts are shown without the slide-in.
                anim = false;
                break;
            case BattleAlertType.SelectTargetCard:
            case BattleAlertType.SelectTargetCardOver:
            case BattleAlertType.SelectChoiceCard:
                panelWidth = 900;
                anim = false;
                break;
            case BattleAlertType.EmoteLimit:
            case BattleAlertType.ContainRandomElement:
            case BattleAlertType.NoSelectedEvolutionTarget:
            case BattleAlertType.NoSelectedEmotionIcon:
            case BattleAlertType.ElfInfomation:
            case BattleAlertType.RoyalInfomation:
            case BattleAlertType.WitchInfomation:
            case BattleAlertType.DragonInfomationNotAwake:
            case BattleAlertType.DragonInfomationAwake:
            case BattleAlertType.VampireInfomationNotRevenge:
            case BattleAlertType.VampireInfomationRevenge:
            case BattleAlertType.NecromanceInfomation:
            case BattleAlertType.BishopInfomation:
                panelWidth = 1000;
                break;
        }

        InfoAlertDialogueAction(AlertType, panelWidth, anim, isClass, text);
    }

    public bool ShowAlertTouchCard(ref BattleCardBase hitCard, ref BattleMgrBase battleMgr)
    {
        // Picks at most one reason the touched card can't be played, shows it, and reports whether
        // one was found.
        BattleAlertType alertType = BattleAlertType.None;
        bool anim = true;

        // The player's current play points feed both the cost checks and the mutation check below.
        int pp = _battleMgr.BattlePlayer.Pp;
        var isMuPlayPp = hitCard.IsMutationPlayPp(pp);
        BattleCardBase.MUTATION_TYPE mutationType = hitCard.GetTypeAccelerateOrCrystallize();

        //水晶昇華は除く
        if (hitCard.IsSpell || (isMuPlayPp && mutationType == BattleCardBase.MUTATION_TYPE.ACCELERATE))
        {
            // On this path a failing cost check counts only when the mutation check also failed.
            if (pp < hitCard.Cost && !isMuPlayPp)
            {
                alertType = BattleAlertType.NotEnoughPp;
                anim = false;
            }
            else if (!hitCard.Skills.CheckWhenPlaySelectTargetSkillCondition)
            {
                // Reached when cost is fine but the card's target-selection condition fails.
                alertType = BattleAlertType.NoInPlayTarget;
                anim = false;
            }
        }
        else if (isMuPlayPp &&
                 mutationType == BattleCardBase.MUTATION_TYPE.CRYSTALLIZE &&
                 _battleMgr.BattlePlayer.ClassAndInPlayCardList.Count > 5)
        {
            alertType = BattleAlertType.InPlayIsFull;
        }
        else if (pp < hitCard.Cost)
        {
            // Example: PP 3 against cost 5 on a card outside the paths above gives NotEnoughPp
            // before the board-size check is reached.
            alertType = BattleAlertType.NotEnoughPp;
            anim = false;
        }
        else if (_battleMgr.BattlePlayer.ClassAndInPlayCardList.Count > 5)
        {
            alertType = BattleAlertType.InPlayIsFull;
        }
        else if (hitCard.SelfBattlePlayer.Class.SkillApplyInformation.IsCantPlay(hitCard))
        {
            alertType = BattleAlertType.CannotPlay;
            anim = false;
        }

        ShowAlert(alertType, anim);

        // True means a reason was chosen, even when ShowAlert then declines to draw it, as it does
        // while watching a battle.
        return alertType != BattleAlertType.None;
    }
}
