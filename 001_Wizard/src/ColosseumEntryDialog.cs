/*
 * Entry confirmation dialog that ColosseumEntry attaches at runtime. Init fills the base class's
 * text ids, ticket icon and button sound, and the base reads the ticket count and colosseum entry
 * data through the two overrides. On confirmation, Entry runs the base class's shared steps and
 * then sends the entry task with the chosen pay type. On success the dialog closes and hands the
 * result to ColosseumEntryClass.EntryTaskSuccess.
 */
using UnityEngine;
using static Cute.NetworkTask;
using static Cute.Toolbox;
using Wizard;

/// <summary>
/// コロッセオエントリー確認用ダイアログクラス
/// </summary>
public class ColosseumEntryDialog : ArenaEntryDialogBase
{
    /// <summary>
    /// コロッセオ用
    /// </summary>
    public ColosseumEntry ColosseumEntryClass { get; set; }

    #region Init関連

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Init()
    {
        // 強制設定
        _mainTextId = "Colosseum_0004";
        _ticketSpriteName = "icon_colosseum_s";
        _arenaNameTextId = "Colosseum_0006";
        _entryButtonSe = Se.TYPE.SYS_BTN_DECIDE;
    }

    /// <summary>
    /// プレイヤーのチケット枚数を返す
    /// </summary>
    /// <returns>プレイヤーのチケット枚数</returns>
    protected override int GetTicketNum()
    {
        // The ticket count comes from PlayerStaticData, the same value ColosseumHeadLine shows.
        return Wizard.PlayerStaticData.UserColosseumTicketNum;
    }

    /// <summary>
    /// エントリーデータを返す
    /// </summary>
    /// <returns>エントリーデータ</returns>
    protected override ArenaEntryDataBase GetEntryData()
    {
        return Wizard.Data.ArenaData.ColosseumData;
    }

    #endregion

    #region Task処理

    /// <summary>
    /// エントリー
    /// </summary>
    protected override void Entry()
    {
        //エントリー時の共通処理
        base.Entry();

        //エントリータスク
        ColosseumEntryTask task = new ColosseumEntryTask();
        // _payType comes from the base class, and the task is started on this component.
        task.SetParameter(_payType);
        StartCoroutine(NetworkManager.Connect(task, EntryTaskSuccess));
    }

    #endregion

    #region コールバック

    /// <summary>
    /// エントリー処理成功後に行う処理
    /// </summary>
    /// <param name="inResult">結果コード</param>
    private void EntryTaskSuccess(ResultCode inResult)
    {
        //ダイアログを閉じる
        ParentDialog.CloseWithoutSelect();

        // The dialog closes first, then ColosseumEntry continues with the joined state and deck
        // selection. ColosseumEntryClass must already have been set by EntryDialogCreate.
        ColosseumEntryClass.EntryTaskSuccess(inResult);
    }

    /// <summary>
    /// 確認ダイアログを表示
    /// </summary>
    /// <param name="inDeckData">使用予定のデッキデータ</param>
    private void FinalConfirmDialog(DeckData inDeckData)
    {
        deckSelectEnd.OnSelectDeckWithConfirmAction(inDeckData, DeckSetAndMoveColosseum);
    }

    /// <summary>
    /// デッキを登録してコロッセオ画面に遷移する
    /// </summary>
    private void DeckSetAndMoveColosseum(DeckData inDeckData, bool isBattleEnd)
    {
        // This path always uses ColosseumDeckEntryTask, with no HOF or WindFall branch and no
        // last-deck save. The published flag follows the same FinalStage rule as in
        // ColosseumEntry.
        Wizard.Data.ArenaData.ColosseumData.DeckList.Clear();
        Wizard.Data.ArenaData.ColosseumData.DeckList.Add(inDeckData);
        Wizard.ColosseumDeckEntryTask task = new Wizard.ColosseumDeckEntryTask();

        bool isPublishedSetting = false;
        if (Wizard.Data.ArenaData.ColosseumData.GetStageNoFromRoundId(Wizard.Data.ArenaData.ColosseumData.Round) ==
            ArenaColosseum.eStageNo.FinalStage)
        {
            isPublishedSetting =
                Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.COLOSSEUM_PUBLISHED_SETTING);
        }

        task.SetParameter(Wizard.Data.ArenaData.ColosseumData.DeckList, isPublishedSetting);
        UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task,
                                                                      resultCode =>
                                                                      {
                                                                          // 成功
                                                                          UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Colosseum);
                                                                      }));
    }
    #endregion
}
