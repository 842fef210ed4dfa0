/*
 * Caches the deck used before a two-pick room battle, building one Deck piece by piece: card ids,
 * skin id and class id each come from a separate setter. SelfInfoDeckCopyTwoPickDraftData fills
 * the cards and skin from the local user's data but leaves the class untouched. A class setter
 * must therefore also be called before the deck is complete.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

//ブロックデータ
//2ピック用バトル前ブロック
public class RoomTwoPickBeforeBattleInfo
{
    public RoomTwoPickBeforeBattleInfo()
    { 
        // The card list starts as an empty array rather than null, so the deck can be read before
        // any block arrives.
        receiveDeck = new Deck();
        receiveDeck.cardIds = new int[] { };
    }

    //受け取ったデッキをキャッシュ
    public Deck receiveDeck
    {
        get;private set;
    }

    //カード配布ブロックからキャッシュ
    public void ReceiveBackDraftCardIdList(List<int> list)
    {
        receiveDeck.cardIds = list.ToArray();
    }

    //キャラ選択ブロックからキャッシュ
    public void ReceiveBackDraftCharaId(int id)
    {
        receiveDeck.skinId = id;
    }

    //クラス番号だけプレイヤーが弄れるので、ブロックではなく一方的にあたられます
    public void SetClassId(int classId)
    {
        receiveDeck.classId = classId;
    }

    //相手情報を使用
    //SelfInfoDeckCopyTwoPickDraftDataを使って送信してください
    public void SelfInfoClasIdCopyTwoPickDraftData()
    {
        SetClassId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfClassId());
    }

    public void SetSelfClassIdTwoPickDraftData(int classId)
    {
        SetClassId(classId);
    }

    //Selfのユーザーデータを使用
    //相手に送信時は使わないでください
    public void SelfInfoDeckCopyTwoPickDraftData()
    {
        var deck = GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck();

        //カードはデッキ上の順で入っている模様
        var cards = new List<int>(deck.Count);
        foreach (var card in deck)
        {
            cards.Add(card.CardId); 
        }

        ReceiveBackDraftCardIdList(cards);
        ReceiveBackDraftCharaId(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfCharaId());
        //クラスIDは相手依存なので、外部からの受け取りが必要
    }

}
