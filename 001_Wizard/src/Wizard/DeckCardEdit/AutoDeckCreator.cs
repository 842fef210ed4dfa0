/*
 * Fills a partial deck toward 40 cards from the cards the player owns for one clan and format.
 * Create builds a candidate pool and removes the copies already in the deck. It then adds random
 * legend cards up to a cap and fills per-cost quotas from low to high cost. Finally it tops up
 * with any remaining candidates. Each addition is checked against the same-kind limit by base card
 * id, and the deck is returned sorted once it reaches 40 or the candidates run out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;


namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// 自動でデッキを作成する
    /// </summary>
    public class AutoDeckCreator
    {
        const int DECK_CARD_NUM_MAX = 40; // デッキの上限枚数
        const int LEGEND_CARD_RARITY = 4; // レジェンドカードの定数
        const int NUM_OF_LEGEND_CARD = 5; // デッキに入る最大のレジェンドカードの数
        const int MIN_COST = 2; // レジェンドカードを除外したうえで、最もコストが低いコスト

        /// <summary> 各コストの枚数 </summary>
        static readonly ReadOnlyCollection<int> NUM_OF_EACH_COST
            = Array.AsReadOnly( new[] { 12, 8, 6, 5, 5, 4 } );

        /// <summary>
        /// デッキを自動で作成する
        /// </summary>
        /// <param name="clan">対戦時使用クラン</param>
        /// <param name="deck">作成中のデッキを渡す</param>
        /// <param name="inFormat">使用フォーマット</param>
        /// <returns>デッキを返す</returns>
        public static List<int> Create( CardBasePrm.ClanType clan, List<int> deck, Format inFormat, IFormatBehavior formatBehaviour )
        {

            // Works on a copy so the shared quota table stays unchanged between calls.
            int[] numOfEachCost = NUM_OF_EACH_COST.ToArray();

            // A null deck starts empty; otherwise the caller's own list is added to in place.
            if ( deck == null )
            {
                deck = new List<int>();
            }

            var dataMgr = GameMgr.GetIns().GetDataMgr();
            var cm = CardMaster.GetInstance( formatBehaviour.CardMasterUseType );

            // デッキに入る候補のカードリストを作成する
            var cardPool = new List<int>();
            var cardIds = formatBehaviour.GetCardPool( true ).Keys.ToList();

            foreach ( var cardId in cardIds )
            {
                if ( dataMgr.IsMaintenanceCard( cardId ) ) { continue; } // メンテナンス中のカードは入れられない

                var prm = cm.GetCardParameterFromId( cardId );

                var c = prm.Clan;
                if ( c != CardBasePrm.ClanType.E_CLAN_NEUTRAL && c != clan ) { continue; } // 対戦クランでないもの、中立でないものは採用しない

                if ( !prm.IsAvailableFormat( inFormat ) ) { continue; } // フォーマット制限

                //	ここまでに出てきていないカードのみ、ユーザーが所持している数までデッキに入れる
                var max = prm.GetSameKindNumMaxInFormat( inFormat,formatBehaviour );
                // The pool holds one entry per usable copy, the smaller of owned copies and the
                // format maximum: 2 owned with a max of 3 gives 2 entries.
                var num = Mathf.Min( formatBehaviour.GetPossessionCardNum( cardId, true ), max );

                for ( var i = 0; i < num; i++ )
                {
                    cardPool.Add( cardId );
                }
            }

            // デッキに入れた枚数を候補リストから除く
            for ( var i = 0; i < deck.Count; i++ )
            {
                // List.Remove drops one copy per deck card and does nothing for a card not in the
                // pool, so a deck holding 2 of a card leaves 1 of 3 pooled copies.
                cardPool.Remove( deck[i] );
            }

            // レジェンドカードを使用できる場合はランダムで入る
            var legendCards = cardPool.Where( cardId => IsLegendCard( cardId, formatBehaviour ) )
                    .OrderBy( cardId => Guid.NewGuid() ).ToList();

            // Legends already in the deck count toward NUM_OF_LEGEND_CARD, so a deck holding 2 can
            // receive at most 3 more.
            var lengendCount = deck.Count(cardId => IsLegendCard(cardId,formatBehaviour));

            for ( int i = 0; i < legendCards.Count; i++ )
            {
                if ( lengendCount >= NUM_OF_LEGEND_CARD )
                {
                    break;
                }

                var cardId = legendCards[i];

                if ( IsMaxSameKindCardNum( deck, cardId, inFormat, formatBehaviour ) ) { continue; } // 4枚以上採用しない

                deck.Add( cardId );
                if ( IsDeckCompleted( deck ) )
                {
                    return GetSortedDeck( deck );
                }

                lengendCount++;
                // Removing the copy from the pool keeps the cost phases below from picking it
                // again.
                cardPool.Remove( cardId );
            }


            // 残りの枠をコストから算出した枚数で決める

            // 小さいコストから順にデッキに入れていく
            for ( var i = 0; i < deck.Count; i++ )
            {
                var cardId = deck[i];
                // Each card now in the deck, including the legends just added, uses up one unit of
                // its cost slot. Cost is shifted by MIN_COST and clamped, so a cost 1 card counts
                // against slot 0 and a cost 9 card against slot 5. A slot never drops below zero.
                var cost = Mathf.Clamp( GetCost( cardId, formatBehaviour ) - MIN_COST, 0, numOfEachCost.Length - 1 );
                numOfEachCost[cost] = Mathf.Max( 0, numOfEachCost[cost] - 1 );
            }
            for ( int i = 0; i < numOfEachCost.Length; i++ )
            {
                // Quota that a cheaper slot could not fill moves up to this slot. If only 10 of 12
                // low-cost cards were found, slot 1 becomes 8 + 2 = 10 and slot 0 becomes 0.
                if ( i > 0 && numOfEachCost[i - 1] > 0 )
                {
                    numOfEachCost[i] += numOfEachCost[i - 1];
                    numOfEachCost[i - 1] = 0;
                }

                Func<int, int, bool> filter = null;
                if ( i == 0 )
                {
                    filter = ( cost, tag ) => cost <= tag;
                }
                else if ( i == numOfEachCost.Length - 1 )
                {
                    filter = ( cost, tag ) => cost >= tag;
                }
                else
                {
                    filter = ( cost, tag ) => cost == tag;
                }

                // 自クランを優先して、ランダムで選ぶ
                var sortedCardIds = cardPool.Where( cardId => filter.Invoke( GetCost( cardId, formatBehaviour ), i + MIN_COST ) )
                    .OrderByDescending( cardId => GetClan( cardId, formatBehaviour ) )
                    .ThenBy( cardId => Guid.NewGuid() ).ToList();

                for ( var k = 0; k < sortedCardIds.Count; k++ )
                {
                    if ( numOfEachCost[i] <= 0 ) { break; } // コストに合わせてデッキに入れたら終了

                    var cardId = sortedCardIds[k];

                    if ( IsMaxSameKindCardNum( deck, cardId, inFormat, formatBehaviour ) ) { continue; } // 4枚以上採用しない

                    deck.Add( cardId );
                    if ( IsDeckCompleted( deck ) )
                    {
                        return GetSortedDeck( deck );
                    }

                    numOfEachCost[i]--;
                    cardPool.Remove( cardId );
                }
            }

            // 足りない分を再度候補から自クランを優先して用意したコストにかかわらず、すでに用意したデッキでは4枚になってない場所から選ぶ
            var remainCards = cardPool.OrderByDescending( cardId => GetClan( cardId, formatBehaviour ) ).ThenBy( cardId => Guid.NewGuid() ).ToList();

            for ( var i = 0; i < remainCards.Count; i++ )
            {
                var cardId = remainCards[i];

                if ( IsMaxSameKindCardNum( deck, cardId, inFormat, formatBehaviour ) ) { continue; } // 4枚以上採用しない

                deck.Add( cardId );
                if ( IsDeckCompleted( deck ) )
                {
                    return GetSortedDeck( deck );
                }
            }

            return GetSortedDeck( deck );
        }

        /// <summary>
        /// カードのコストを取得する
        /// </summary>
        /// <param name="cardId">カードの指定</param>
        /// <returns>カードのコスト</returns>
        static int GetCost( int cardId, IFormatBehavior formatBehavior )
        {
            return CardMaster.GetInstance( formatBehavior.CardMasterUseType ).GetCardParameterFromId( cardId ).Cost;
        }

        /// <summary>
        /// カードのクランを取得する
        /// </summary>
        /// <param name="cardId">カードの指定</param>
        /// <returns>カードのクラン</returns>
        static CardBasePrm.ClanType GetClan( int cardId, IFormatBehavior formatBehavior )
        {
            return CardMaster.GetInstance( formatBehavior.CardMasterUseType ).GetCardParameterFromId( cardId ).Clan;
        }

        /// <summary>
        /// カードのレアリティを取得する
        /// </summary>
        /// <param name="cardId">カードの指定</param>
        /// <returns>カードのレアリティ</returns>
        static int GetRarity( int cardId, IFormatBehavior formatBehavior )
        {
            return CardMaster.GetInstance( formatBehavior.CardMasterUseType ).GetCardParameterFromId( cardId ).Rarity;
        }

        /// <summary>
        /// カードがレジェンドカードかを取得する
        /// </summary>
        /// <param name="cardId">カードの指定</param>
        /// <returns>レジェンドならtrue</returns>
        static bool IsLegendCard( int cardId, IFormatBehavior formatBehavior )
        {
            return GetRarity( cardId, formatBehavior ) >= LEGEND_CARD_RARITY;
        }

        /// <summary>
        /// カードのベースIDを取得する
        /// </summary>
        /// <param name="cardId">カードID</param>
        /// <returns>ベースID</returns>
        static int GetBaseID( int cardId, IFormatBehavior formatBehavior )
        {
            return CardMaster.GetInstance( formatBehavior.CardMasterUseType ).GetCardParameterFromId( cardId ).BaseCardId;
        }

        /// <summary>
        /// カードリストのbaseCardが一定枚数に到達しているか
        /// </summary>
        /// <param name="deck">デッキのリスト</param>
        /// <param name="cardId">ベースIDを判定するカードID</param>
        /// <param name="inFormat">フォーマット</param>
        /// <returns>一定枚数に到達していたらtrue</returns>
        public static bool IsMaxSameKindCardNum( List<int> deck, int cardId, Format inFormat, IFormatBehavior behavior )
        {
            // Counts deck entries sharing the base id, so different card ids with one base id
            // share one limit. With a max of 3, two matching entries return false and three return
            // true.
            var baseCardId = GetBaseID( cardId, behavior );

            var max = CardObject.SameKindNumMaxFormat( cardId, inFormat,behavior );

            var num = deck.Count( entry => GetBaseID( entry,behavior ) == baseCardId );

            return num >= max;
        }


        static bool IsDeckCompleted( List<int> deck )
        {
            return deck.Count >= DECK_CARD_NUM_MAX;
        }

        static List<int> GetSortedDeck( List<int> deck )
        {
            // Returns a new list ordered by card id and leaves the order of the input list
            // unchanged.
            return deck.OrderBy( cardId => cardId ).ToList();
        }
    }
}
