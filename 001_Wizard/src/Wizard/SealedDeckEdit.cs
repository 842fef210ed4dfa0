/*
 * Drives the sealed deck editing screen. Opening first fetches the maintenance card list. When the
 * server data holds them, it then shows the obtained-cards dialog, waiting until that is ready,
 * and the supply dialog. Only after that does it create the deck editor from the sealed deck data.
 * The editor's card-count event greys or enables the insert-all and remove-all buttons, using the
 * maintenance count in the owned pool taken at open time. Insert-all rebuilds the deck in one call
 * and keeps a touch mask up until the card rotate animation ends.
 */
namespace Wizard
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using static Cute.Toolbox;
    using UnityEngine;
    using Wizard.DeckCardEdit;

    public class SealedDeckEdit : UIBase
    {
        [SerializeField]
        private DeckCardEditUI _deckEditPrefab;
        [SerializeField]
        private CardGroupDialog _cardGroupDialogPrefab;
        [SerializeField]
        private UIButton _insertAllButton;
        [SerializeField]
        private UIButton _removeAllButton;
        [SerializeField]
        private GameObject _touchMask;

        private DataMgr _dataManager;
        private DeckCardEditUI _deckEdit;
        /// <summary>
        /// Counts the entries in the owned sealed pool that are maintenance cards, each duplicate
        /// copy included; it is set at the end of OpenCoroutine.
        /// </summary>
        private int _maintenanceCardNum;

        private const float CARD_ROTATE_DELAY_TIME_MAX = 0.55f;

        private SealedData SealedData
        {
            get { return Data.ArenaData.SealedData; }
        }

        public override void onFirstStart()
        {
            base.onFirstStart();

            EventDelegate.Add(_insertAllButton.onClick, OnClickInsertAllButton);
            EventDelegate.Add(_removeAllButton.onClick, OnClickRemoveAllButton);
            _touchMask.SetActive(false);

        }

        protected override void onOpen()
        {
            base.onOpen();
            StartCoroutine(OpenCoroutine());
        }

        private IEnumerator OpenCoroutine()
        {
            var task = new SealedGetMaintCardListTask();
            StartCoroutine(NetworkManager.Connect(task));
            while (!task.IsResultSuccess)
                yield return null;

            if (SealedData.GachaCardList != null)
                yield return StartCoroutine(OpenGachaResultDialogCoroutine());
            if (SealedData.GachaSupplyList != null)
                OpenSupplyReceiveDialog();


            // The edit parameters are set before the editor prefab is instantiated on the next
            // line.
            DeckCardEditUI.SetDeckEditParameter(SealedData.DeckData, null);
            _deckEdit = NGUITools.AddChild(gameObject, _deckEditPrefab.gameObject).GetComponent<DeckCardEditUI>();
            _deckEdit.OnChangeDeckCardNum += OnChangeDeckCardNum;

            _dataManager = GameMgr.GetIns().GetDataMgr();
            _maintenanceCardNum =
                SealedData.SortedOwnSealedCardList.Count(id => _dataManager.IsMaintenanceCard(id));
        }

        protected override void onClose()
        {
            UIManager.GetInstance().UpdateFooterMenuTexture(UIManager.ViewScene.Sealed);
            _deckEdit.Close();
            base.onClose();
        }

        private IEnumerator OpenGachaResultDialogCoroutine()
        {
            var cardMasterUseType = FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).CardMasterUseType;
            var cardList = SealedData.GachaCardList;

            // Builds (card_id, copies) pairs, one row for each distinct card that passes the
            // predicate. Rows go highest rarity first, with ties ordered by the card's position in
            // the master id list; an id not found there gets -1 and sorts first. For example,
            // drawn [A, A, B] with B rarer gives [(B,1), (A,2)].
            Func<Func<CardPack, bool>, List<Tuple<int, int>>> GetCardInfoList =
                predicate =>
                    cardList.GroupBy(x => x.card_id).Select(row => row.First()).Where(predicate)
                        .OrderByDescending(x => x.rarity)
                        .ThenBy(x => CardMaster.GetInstance(cardMasterUseType).GetAllCardIds().IndexOf(x.card_id))
                        .Select(x => new Tuple<int, int>(x.card_id, cardList.Count(y => x.card_id == y.card_id)))
                        .ToList();

            var cardGroupList = new List<CardGroupDialogCardGroup>();
            var cardMaster = CardMaster.GetInstance(cardMasterUseType);
            // Adds one group for each distinct pack id, holding the non-phantom cards whose set id
            // string equals it. Phantom cards from any set go into the last group, added after the
            // loop.
            foreach (var cardPackId in Data.ArenaData.SealedMyPageResponseData.CardPackIdList.Distinct())
            {
                cardGroupList.Add(new CardGroupDialogCardGroup(
                    Data.Master.CardSetNameMgr.Get(cardPackId).LongName,
                    GetCardInfoList(x =>
                    {
                        var cardParam = cardMaster.GetCardParameterFromId(x.card_id);
                        return cardPackId == cardParam.CardSetId && !cardParam.IsPhantomCard;
                    })
                    ));
            }
            SystemText textData = Data.SystemText;
            cardGroupList.Add(new CardGroupDialogCardGroup(
                textData.Get("PhantomCardPackName_long"),
                GetCardInfoList(x => cardMaster.GetCardParameterFromId(x.card_id).IsPhantomCard)
                ));

            var dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetLayer("Loading");
            dialog.SetSize(DialogBase.Size.XL);
            dialog.SetTitleLabel(textData.Get("Sealed_ObtainCard_0001"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.OpenSe = Se.TYPE.NONE;

            var dialogObject = NGUITools.AddChild(dialog.gameObject, _cardGroupDialogPrefab.gameObject).GetComponent<CardGroupDialog>();
            dialogObject.Init(cardGroupList);
            // Returns once the dialog content reports ready, not when the player closes it.
            while (!dialogObject.IsReady)
                yield return null;
        }

        private void OpenSupplyReceiveDialog()
        {
            DialogBase dialog = DialogCreator.CreateSupplyReceiveDialog(SealedData.GachaSupplyList);
            dialog.SetLayer("SystemUI");
            dialog.OpenSe = Se.TYPE.NONE;
        }

        private void OnClickInsertAllButton()
        {
            if (_deckEdit.IsLoading || _deckEdit.IsSliding)
                return;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_IN);

            // Blocks input until the callback below hides the mask after the rotate animation
            // finishes.
            _touchMask.SetActive(true);

            // Despite its name, this list becomes the whole new deck. It holds every
            // non-maintenance owned id with its duplicates. Maintenance ids are added only as many
            // times as their TotalCardNum in the selection area. For example, owned [5, 5, 7, 9]
            // with 9 a maintenance card held once gives [5, 5, 7, 9].
            var removeList = SealedData.SortedOwnSealedCardList.Where(id => !_dataManager.IsMaintenanceCard(id)).ToList();
            var addList = _deckEdit.SelectionAreaList.CardList.Where(
                cardObj => _dataManager.IsMaintenanceCard(cardObj.ids))
                .SelectMany(cardObj => Enumerable.Repeat(cardObj.ids, cardObj.TotalCardNum)).ToList();
            removeList.AddRange(addList);

            _deckEdit.SetAllDeckCards(
                removeList,
                () => StartCoroutine(WaitRotateAnimation(() =>
                {
                    _touchMask.SetActive(false);
                })),
                CARD_ROTATE_DELAY_TIME_MAX
            );

        }

        private void OnClickRemoveAllButton()
        {
            if (!_deckEdit.IsEditState || _deckEdit.IsSliding)
                return;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_DECK_OUT);

            _deckEdit.RemoveAllDeckCards();
        }

        private void OnChangeDeckCardNum(int deckCardNum)
        {
            // Insert-all is greyed when the deck count, minus the maintenance copies in the
            // selection area, equals the cap minus the pool's maintenance count. For example, cap
            // 40, one maintenance card owned, deckCardNum 40 with 1 placed: 39 == 39, so it is
            // greyed. Remove-all is greyed only for an empty deck.
            var placedMaintCardNum = _deckEdit.SelectionAreaList.CardList.Sum(
                cardObj => _dataManager.IsMaintenanceCard(cardObj.ids) ? cardObj.TotalCardNum : 0
               );
            UIManager.SetObjectToGrey(_insertAllButton.gameObject,
                deckCardNum - placedMaintCardNum == SealedData.DeckCardNumMax.Value - _maintenanceCardNum);
            UIManager.SetObjectToGrey(_removeAllButton.gameObject, deckCardNum == 0);
        }

        private IEnumerator WaitRotateAnimation(Action onFinish)
        {
            // The bundle is fetched once, then polled each frame until its rotate animation ends.
            var deckCardBundle = _deckEdit.GetDeckCardBundle();
            while (!deckCardBundle.IsEndRotateAnimation())
                yield return null;

            onFinish();
        }
    }
}
