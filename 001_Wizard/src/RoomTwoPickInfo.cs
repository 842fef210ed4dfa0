/*
 * Groups two-pick state. Only the deck is created by the constructor, with an empty card array,
 * while the candidate fields stay null until they are assigned.
 */
using Wizard.Scripts.Network.Data.TableData.Arena;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

//情報を一元化
public class RoomTwoPickInfo {
    //手に入れた候補クラス・群 
    public int[] candidateClassIds;
    //手に入れた候補カードデータ
    public CandidateCardInfo candidateCardInfo;
    //受け取ったデッキをキャッシュ
    public Deck deckData;

    public RoomTwoPickInfo()
    {
        deckData = new Deck();
        deckData.cardIds = new int[] { };
    }
}
