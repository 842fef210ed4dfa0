/*
 * Extension helpers over lists of BattleCardBase. One maps each card, in list order, to its
 * BattleCardView; the other returns the first card whose EquelsID matches the given
 * IBattleCardUniqueID. Both return null for a null list.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.View;

public static class BattleCardBaseExtensions
{
    public static List<BattleCardView> ConvertToViewList(this IList<BattleCardBase> battleCardBaseList)
    {
        if (battleCardBaseList == null) return null;

        // 各カードのビューを取り出す
        var retList = battleCardBaseList.Select(c => c.BattleCardView).ToList();

        return retList;
    }

    /// <summary>
    /// リストから指定のID情報を持つBattleCardBaseを返却する
    /// </summary>
    /// <returns>見つからなければnullを返却する</returns>
    public static BattleCardBase FindFromCardId(this IList<BattleCardBase> battleCardBaseList, IBattleCardUniqueID cardId)
    {
        if (battleCardBaseList == null) return null;

        for (int i = 0; i < battleCardBaseList.Count; i++)
        {
            var card = battleCardBaseList[i];
            if (card.EquelsID(cardId))
                return card;
        }

        // Reached on an empty list or when no card matches.
        return null;
    }
}
