/*
 * Maps a GameObject back to the battle card whose view owns it. It searches the player's cards,
 * then the enemy's, and returns null for null input or no match.
 */
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;

public static class GameObjectExtensions
{
    /// <summary>
    /// このGameObjectがカードだったらBattleCardを返却する
    /// カードじゃなければ(カード以外のGameObjectだったら)nullを返却する
    /// </summary>
    /// <returns>カードならBattleCardを返却、カードじゃなければnull</returns>
    public static BattleCardBase GetBattleCard(this GameObject go)
    {
        if (go == null)
            return null;

        BattleCardBase retCard = null;

        // カードを取得する
        var playerCard = BattleMgrBase.GetIns().BattlePlayer.AllCards.FirstOrDefault(s => s.BattleCardView.GameObject == go);
        var cpuCard = BattleMgrBase.GetIns().BattleEnemy.AllCards.FirstOrDefault(s => s.BattleCardView.GameObject == go);

        // A player match wins; otherwise cpuCard is returned, which may itself be null.
        if (playerCard != null)
            retCard = playerCard;
        else
            retCard = cpuCard;

        return retCard;
    }
}
