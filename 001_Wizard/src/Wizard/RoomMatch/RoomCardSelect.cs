/*
 * Adapts the two-pick card selection to room matches. Class, skin, deck and candidate data come
 * from RoomTwoPickUIClass and Data.RoomTwoPickInfo. Each picked card goes to the server through
 * the own player controller, except when watching. CardLoad loads only card files not yet loaded
 * and records them in _loadCardList; OnDestroy releases that whole group. When selection ends, the
 * view fades out and RoomTwoPickUIClass.DeckSelectComplete is called.
 */
using System.Collections;
using System.Collections.Generic;
using Wizard;
using static Wizard.Data;
using Wizard.RoomMatch;
using Wizard.Scripts.Network;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using ClassCharacterMasterData = Wizard.ClassCharacterMasterData;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.UI;
using Wizard.UI;
using Component = UnityEngine.Component;

namespace Wizard.RoomMatch
{
    public class RoomCardSelect : TwoPickCardSelectBase
    {
        public bool isWatch { get; set; }
        public RoomTwoPickDeckSelect RoomTwoPickUIClass { get; set; }

        protected List<string> _loadCardList;    // RemoveAssetGroupを使用して、オブジェクトを削除するためにリストで保持する

        protected override void Awake()
        {
            base.Awake();

            // The list is created in Awake, before any CardLoad call or OnDestroy can use it.
            _loadCardList = new List<string>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            /* ルームを抜ける時にリソースを削除する */
            ResourcesManager.RemoveAssetGroup( _loadCardList );
            // Clearing after removal leaves no names that would be removed a second time.
            _loadCardList.Clear();
            RemoveData();
        }

        protected override CardBasePrm.ClanType GetSelectedClassId()
        {
            // The room UI stores the class as an int, which is cast to the clan enum here.
            return (CardBasePrm.ClanType)RoomTwoPickUIClass.SelectClassId;
        }

        protected override int GetSelectedSkinId()
        {
            return RoomTwoPickUIClass.SelectSkinId;
        }

        protected override Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck GetDeckInfo()
        {
            return Data.RoomTwoPickInfo.deckData;
        }

        protected override Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo GetCardInfo()
        {
            return Data.RoomTwoPickInfo.candidateCardInfo;
        }

        protected override void CardSelectEndAction()
        {
            // The view fades to alpha 0 over 0.5 seconds, and the data is removed before
            // DeckSelectComplete hands control back.
            TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
            RemoveData();

            RoomTwoPickUIClass.DeckSelectComplete();
        }

        protected override void ConnectTask(int selectedCardId)
        {
            if (RoomBase.ConnectController != null)
            {
                if (!isWatch)
                {
                    // A player's pick is sent first, and "returnPost" reaches this object only
                    // from the send's completion callback.
                    PlayerControllerForOwn c = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                    c.Send2PickSelectCard(selectedCardId,
                                          () => {
                                              gameObject.SendMessage("returnPost");
                                          });
                }
                else if (!FinishDeckCreateForWatch)
                {
                    // A watcher moves straight on to the next pick until FinishDeckCreateForWatch
                    // is set; after that, the loading is closed and selection ends directly.
                    gameObject.SendMessage("returnPost");
                }
                else
                {
                    UIManager.GetInstance().closeInSceneCenterLoading(true);
                    CardSelectEndAction();
                }
            }
            else
            {
                // With no controller, only the loading is closed and no pick is made.
                UIManager.GetInstance().closeInSceneCenterLoading(true);
            }
        }

        /// <summary>
        /// Set from outside; it is read only in ConnectTask's watch branch.
        /// </summary>
        public bool FinishDeckCreateForWatch { get; set; }
        public IEnumerator CardLoad( List<int> inLoadCardIdList, bool isUiCardSet )
        {
            // The center loading is opened here and closed at the end, whether or not anything was
            // loaded.
            UIManager.GetInstance().createInSceneCenterLoading(false);
            // ローディング用リストの取得
            List<string> getList = UiCardList.GetLoadFileList( inLoadCardIdList );

            List<string> newFileList = new List<string>();

            // Only files not already loaded are kept: with {a,b,c} requested and b loaded, a and c
            // are loaded.
            for ( int i = 0; i < getList.Count; i++ )
            {
                if ( !_loadCardList.Contains( getList[ i ] ) )
                {
                    newFileList.Add( getList[ i ] );
                }
            }

            // ローディング
            if ( 0 < newFileList.Count )
            {
                yield return StartCoroutine( ResourcesManager.LoadAssetGroupAsync( newFileList ) );
                // Names are recorded only after the async load has finished, so OnDestroy releases
                // just what was loaded.
                _loadCardList.AddRange( newFileList );
            }

            // UICardにデータセット
            if ( isUiCardSet )
            {
                // Passing false lets a caller preload assets without filling the UI cards.
                SetUiCardList();
            }

            UIManager.GetInstance().closeInSceneCenterLoading(true);
        }
    }
}
