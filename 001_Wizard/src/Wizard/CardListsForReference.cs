/*
 * Holds the card lists that the simulation looks up by purpose, filled as cards are registered.
 * Each Add for a class, hand or in-play card appends the card to the lists of its category and
 * then sorts it into the tag-holder tables through TagClassification. The destroyed-card Adds fill
 * only the destroyed lists. All lists are created empty in the constructor and have private
 * setters, so the lists are changed only through these methods or by callers changing the returned
 * lists.
 */
using System;
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>処理上で用途ごとに用いるカードリスト</summary>
    public class CardListsForReference
    {
        /// <summary>シンプル化したコンストラクタ</summary>
        public CardListsForReference()
        {
            // Every list starts empty, and because only this constructor assigns them, none of
            // them is ever null.
            this.BothClassAndInplayCards = new List<Wizard.AIVirtualCard>();
            this.BothInplayCards = new List<Wizard.AIVirtualCard>();
            this.AllCards = new List<Wizard.AIVirtualCard>();
            this.AllyClassAndInplayCards = new List<Wizard.AIVirtualCard>();
            this.AllAllyCards = new List<Wizard.AIVirtualCard>();
            this.EnemyClassAndInplayCards = new List<Wizard.AIVirtualCard>();
            this.AllyDestroyedCards = new List<Wizard.AIVirtualCard>();
            this.EnemyDestroyedCards = new List<Wizard.AIVirtualCard>();
            this.WhenHealTagHolders = new List<Wizard.AIVirtualCard>();
            this.AttackByLifeHolders = new List<Wizard.AIVirtualCard>();
        }

        /// <summary> LeaderCard, UnitCard, RuleCards, ResourceCards, BothSideが対象で 使用したカード含む </summary>
        public List<Wizard.AIVirtualCard> BothClassAndInplayCards { get; private set; }

        /// <summary> UnitCard, BothSideが対象</summary>
        public List<Wizard.AIVirtualCard> BothInplayCards { get; private set; }
        

        /// <summary> AllCard </summary>
        public List<Wizard.AIVirtualCard> AllCards { get; private set; }

        /// <summary>味方のクラスカード、RuleCards, ResourceCardsと使用したカードが含まれている</summary>
        public List<Wizard.AIVirtualCard> AllyClassAndInplayCards { get; private set; }
        
        /// <summary>味方のクラス系・在場系中破壊済みカード・手札カードを含む </summary>
        public List<Wizard.AIVirtualCard> AllAllyCards { get; private set; }

        /// <summary>敵のクラスカードRuleCards, ResourceCardsが含まれている</summary>
        public List<Wizard.AIVirtualCard> EnemyClassAndInplayCards { get; private set; }

        /// <summary>味方側の破壊済みカード取得用リスト。拡張性を考慮してclassやmana０も含む</summary>
        public List<Wizard.AIVirtualCard> AllyDestroyedCards { get; private set; }

        /// <summary>敵側の破壊済みカード取得用リスト。拡張性を考慮してclassやmana０も含む</summary>
        public List<Wizard.AIVirtualCard> EnemyDestroyedCards { get; private set; }

        /// <summary>回復時効果テーブル</summary>
        public List<Wizard.AIVirtualCard> WhenHealTagHolders { get; private set; }

        /// <summary> 攻撃LP枯渇タグ保持者テーブル </summary>
        public List<Wizard.AIVirtualCard> AttackByLifeHolders { get; private set; }

        /// <summary>味方クラスを追加する</summary>
        public void AddAllyClass(AIVirtualCard card)
        {
            // A class card goes into AllCards, the both-sides list and the ally lists, but never
            // into BothInplayCards.
            AllCards.Add(card);
            BothClassAndInplayCards.Add(card);
            AllyClassAndInplayCards.Add(card);
            AllAllyCards.Add(card);
            TagClassification(card);
        }

        /// <summary>敵クラスを追加する</summary>
        public void AddEnemyClass(AIVirtualCard card)
        {
            // An enemy class goes into neither AllAllyCards nor any ally list.
            AllCards.Add(card);
            BothClassAndInplayCards.Add(card);
            EnemyClassAndInplayCards.Add(card);
            TagClassification(card);
        }

        /// <summary>手札を追加する</summary>
        public void AddHandCard(AIVirtualCard card)
        {
            // Hand cards enter only AllCards and AllAllyCards, and their tags are still
            // classified.
            AllCards.Add(card);
            AllAllyCards.Add(card);
            TagClassification(card);
        }

        /// <summary>味方の在場中カードを追加する。クラスはZoneMnager側から強制的に在場に置く</summary>
        public void AddAllyInplayCard(AIVirtualCard card)
        {
            AllCards.Add(card);
            BothClassAndInplayCards.Add(card);
            AllyClassAndInplayCards.Add(card);
            AllAllyCards.Add(card);
            // Leaders placed in play stay out of BothInplayCards, so that list holds only
            // non-leader in-play cards from both sides.
            if (card.IsLeader == false) {
                BothInplayCards.Add(card);
            }
            TagClassification(card);
        }
        
        /// <summary>敵の在場中カードを追加する</summary>
        public void AddEnemyInplayCard(AIVirtualCard card)
        {
            AllCards.Add(card);
            BothClassAndInplayCards.Add(card);
            EnemyClassAndInplayCards.Add(card);
            if (card.IsLeader == false) {
                BothInplayCards.Add(card);
            }
            TagClassification(card);
        }
        
        /// <summary>味方の破壊されたカードを追加する</summary>
        public void AddAllyDestroyedCard(AIVirtualCard card)
        {
            // Leaders, cards already listed and enemy cards are ignored, so each ally card appears
            // at most once; destroyed cards join no other list and are not classified.
            if (card.IsLeader == true || AllyDestroyedCards.Contains(card) || card.IsAlly == false) {
                return;
            }
            AllyDestroyedCards.Add(card);
        }

        /// <summary>敵の破壊されたカードを追加する</summary>
        public void AddEnemyDestroyedCard(AIVirtualCard card)
        {
            // This mirrors the ally version: leaders, duplicates and ally cards are ignored.
            if (card.IsLeader == true || EnemyDestroyedCards.Contains(card) || card.IsAlly == true) {
                return;
            }
            EnemyDestroyedCards.Add(card);
        }

        // タグ分類
        private void TagClassification(AIVirtualCard card)
        {
            // 回復時効果の移行保持者テーブル登録
            if(card.TagCollections.HasWhenHealTags()) {
                // The Add methods do not check for duplicates, so registering the same card twice
                // lists it twice in these tables as well.
                WhenHealTagHolders.Add(card);
            }
            // ==== 常時効果タグ ====
            if (card.TagCollections.AttackByLifeTags.HasTag) {
                // The two checks are independent, so one card can appear in both tables.
                AttackByLifeHolders.Add(card);
            }
        }
    }
} // namespace Wizard
