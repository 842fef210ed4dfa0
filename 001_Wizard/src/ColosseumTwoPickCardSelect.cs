/*
 * Gives the shared two pick card select base its colosseum data. The class and skin come from the
 * ColosseumUI singleton, and the deck and candidate cards come from the colosseum two pick data.
 * Picking a card sends a set task, and its result callback sends "returnPost" to this object.
 * Ending selection sets the screen step back to BASE_INIT and copies the two pick deck's card ids
 * into the first colosseum deck.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
using static Wizard.Data;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

public class ColosseumTwoPickCardSelect : TwoPickCardSelectBase
{
    /// <summary>選ばれたクラスを取得</summary>
    protected override CardBasePrm.ClanType GetSelectedClassId()
    {
        // selectClassId is cast directly to the enum, so its number must match a ClanType value.
        return (CardBasePrm.ClanType)ColosseumUI.GetInstance().selectClassId;
    }
    /// <summary>選ばれたスキンを取得</summary>
    protected override int GetSelectedSkinId()
    {
        return ColosseumUI.GetInstance().selectSkinId;
    }

    /// <summary>カードセレクト画面で使用するDeckデータを作成</summary>
    protected override Deck GetDeckInfo()
    {
        return Data.ArenaData.ColosseumData.TwoPickData.DeckData;
    }
    /// <summary>カードセレクト画面で使用するCandidateCardデータを作成</summary>
    protected override CandidateCardInfo GetCardInfo()
    {
        return Data.ArenaData.ColosseumData.TwoPickData.CandidateCard;
    }
    /// <summary>カードセレクト終了時に行う処理</summary>
    protected override void CardSelectEndAction()
    {
        ColosseumUI.GetInstance().Step = ColosseumUI.STEP.BASE_INIT;

        // Filling a new list gives the stored deck its own list object, separate from the two pick
        // deck's cardIds collection.
        var newDeckCardIds = new List<int>();
        newDeckCardIds.AddRange(Data.ArenaData.ColosseumData.TwoPickData.DeckData.cardIds);
        // DeckList must hold at least one deck, because index 0 throws on an empty list.
        Data.ArenaData.ColosseumData.DeckList[0].SetCardIdList(newDeckCardIds);
    }
    /// <summary>カード選択時の便利スキルのタスクを作成</summary>
    protected override void ConnectTask(int selectedCardId)
    {
        var task = new ColosseumTwoPickCardSetTask();
        task.SetParameter(selectedCardId);
        StartCoroutine(
            Toolbox.NetworkManager.Connect(
                task,
                result => {
                    // Unity's SendMessage calls a method named returnPost on components of this
                    // GameObject.
                    gameObject.SendMessage("returnPost");
                },
                null,
                null)
            );
    }

    /// <summary>便利カード選択時の処理（使用しない）</summary>
    private void CardSetSuccess(NetworkTask.ResultCode resultCode)
    {
        // This repeats the copy into the first deck from CardSelectEndAction, then sends
        // returnPost as ConnectTask's callback does.
        var newDeckCardIds = new List<int>();
        newDeckCardIds.AddRange(Data.ArenaData.ColosseumData.TwoPickData.DeckData.cardIds);
        Data.ArenaData.ColosseumData.DeckList[0].SetCardIdList(newDeckCardIds);
        gameObject.SendMessage("returnPost");
    }
}
