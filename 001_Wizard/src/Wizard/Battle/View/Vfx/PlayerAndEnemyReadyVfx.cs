/*
 * Shows both sides' mana and status panels at battle start and sets their deck and hand counters,
 * then waits 0.5 s. All work is in one instant step, so values are read when it plays. The two
 * branches differ only in the flag passed to the player's ShowPpEp.
 */
namespace Wizard.Battle.View.Vfx
{
    public class PlayerAndEnemyReadyVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Starting hand size. The deck counter shows the maximum deck count minus this: a maximum
        /// of 40 shows 37 in the deck and 3 in hand.
        /// </summary>
        private const int INIT_HAND_CARD_NUM = 3;

        public PlayerAndEnemyReadyVfx(BattlePlayerBase battlePlayer, BattlePlayerBase battleEnemy)
        {
            this.Register(InstantVfx.Create(() =>
            {
                
                if (GameMgr.GetIns().IsWatchBattle)
                {
                    // When watching a battle, isFirstPlayer() returning 0 makes the flag true; any
                    // other value makes it false.
                    var isPlayerFirst = ToolboxGame.RealTimeNetworkBattle.isFirstPlayer() == 0 ? true : false;
                    
                    battlePlayer.StatusPanelControl.ShowPpEp(isPlayerFirst);  // プレイヤー側MANAの表示
                    
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_MANA);
                    battleEnemy.StatusPanelControl.ShowPpEp((battleEnemy.EpTotal <= 2)); // 対戦相手MANAの表示
                    battlePlayer.StatusPanelControl.ShowStatusPanelAlways(); // プレイヤー側ステータスパネルの表示
                    battleEnemy.StatusPanelControl.ShowStatusPanelAlways();  // 対戦相手ステータスパネルの表示

                    battlePlayer.StatusPanelControl.SetDeck(battlePlayer.BattleMgr.GetMaxDeckCount(true) - INIT_HAND_CARD_NUM);
                    battlePlayer.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);
                    battleEnemy.StatusPanelControl.SetDeck(battleEnemy.BattleMgr.GetMaxDeckCount(false) - INIT_HAND_CARD_NUM);
                    battleEnemy.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);

                }
                else
                {
                    // In a normal battle the player's flag is IsSelfTurn.
                    battlePlayer.StatusPanelControl.ShowPpEp(battlePlayer.IsSelfTurn);  // プレイヤー側MANAの表示
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_APPEAR_MANA);
                    // The opponent's flag is true when EpTotal is 2 or less.
                    battleEnemy.StatusPanelControl.ShowPpEp((battleEnemy.EpTotal <= 2)); // 対戦相手MANAの表示
                    battlePlayer.StatusPanelControl.ShowStatusPanelAlways(); // プレイヤー側ステータスパネルの表示
                    battleEnemy.StatusPanelControl.ShowStatusPanelAlways();  // 対戦相手ステータスパネルの表示

                    battlePlayer.StatusPanelControl.SetDeck(battlePlayer.BattleMgr.GetMaxDeckCount(true) - INIT_HAND_CARD_NUM);
                    battlePlayer.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);
                    battleEnemy.StatusPanelControl.SetDeck(battleEnemy.BattleMgr.GetMaxDeckCount(false) - INIT_HAND_CARD_NUM);
                    battleEnemy.StatusPanelControl.SetHandCount(INIT_HAND_CARD_NUM);
                }
            }));
            this.Register(WaitVfx.Create(0.5f));
        }
    }
}
