/*
 * Gathers one position's log items across several groups, then hides, detaches and passes each one
 * to BattleLogManager for destruction, and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.Battle.UI
{
   //1位置、複数の攻撃アイテムをセット
   public class BattleLogItemSet
   {
      public List<BattleLogItem> _logItemList = new List<BattleLogItem>();


      public BattleLogItemSet()
      { }

      //１グループ分のアイテムを追加する
      public void AddLogItem( List<BattleLogItem> logItemList )
      {
         _logItemList.AddRange( logItemList );
      }

      //効果終了時の後始末、生成したログアイテムの破棄
      public void DestroyAddedLogItem()
      {
         for( int i = 0, cnt = _logItemList.Count; i < cnt; i++ )
         {
            // Null entries are skipped, so the remaining items are still cleaned up.
            if( null == _logItemList[ i ] )
               continue;

            _logItemList[ i ].gameObject.SetActive( false );
            _logItemList[ i ].transform.parent = null;

            BattleLogManager.DestroyLogItem( _logItemList[ i ] );
         }

         // Clearing lets the set be refilled without handing the same items for destruction twice.
         _logItemList.Clear();
      }

   }  //end of class BattleLogItemSet
}
