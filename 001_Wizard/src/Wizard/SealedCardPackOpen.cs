/*
 * Runs the sealed-arena card pack opening screen: on open it blocks the back key, hides the footer
 * and requests pack info from the server. When the request callback runs, each drawn sealed card
 * gets a sleeve, and the whole list becomes the current pack-open data with no rewards. Once the
 * task reports success, the pack manager is set up with the auto-open preference, a hidden card
 * detail dialog and the deck edit scene as its next scene. Its ready callback then starts pack
 * instantiation.
 */
namespace Wizard
{
    using System.Collections;
    using System.Collections.Generic;
    using static Cute.Toolbox;
    using UnityEngine;
    using Wizard.Scripts.Network.Data.TaskData.Arena;

    public class SealedCardPackOpen : UIBase
    {
        [SerializeField]
        private CardPackManager _cardPackManager;

        protected override void onOpen()
        {
            base.onOpen();

            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

            StartCoroutine(this.OpenCoroutine());
        }

        private IEnumerator OpenCoroutine()
        {
            UIManager.GetInstance().ShowFooterMenu(false);

            var task = new PackInfoTask(ApiType.Type.ArenaSealedGetCardPackInfo);
            StartCoroutine(NetworkManager.Connect(task, _ => { CreateCardPackDetail(); }));

            // Polls once per frame, so the pack manager is set up only after the request has
            // succeeded.
            while (!task.IsResultSuccess)
                yield return null;

            this._cardPackManager.Init(PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CARDPACK_CARD_AUTO_OPEN),
                this.CreateCardDetailDialog(),
                UIManager.ViewScene.SealedDeckEdit,
                () => UIManager.GetInstance().OnReadyViewScene(false,
                    () => this._cardPackManager.StartInstantiateCardPack(CreateCardPackConfig()), null));
        }

        private static PackConfig CreateCardPackConfig()
        {
            return new PackConfig { parent_gacha_id = 70 };
        }

        private static void CreateCardPackDetail()
        {
            var cardMaster =
                CardMaster.GetInstance(
                    FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).CardMasterUseType);
            var cardPackList = Data.ArenaData.SealedData.GachaCardList;
            foreach (var cardPack in cardPackList)
            {
                var cardParam = cardMaster.GetCardParameterFromId(cardPack.card_id);
                // CardSetId is a string here, and int.Parse throws if it is not numeric.
                var cardPackId = int.Parse(cardParam.CardSetId);
                // Phantom cards always get their own fixed sleeve, whatever set they belong to.
                if (!cardParam.IsPhantomCard)
                {
                    // A non-phantom card takes the sleeve of the PackInfo entry whose
                    // parent_gacha_id equals its numeric set id, so set "10003" matches
                    // parent_gacha_id 10003. With no match, a fixed default sleeve is used.
                    var matchPackConfig = Data.PackInfo.dataList.Find(x => x.parent_gacha_id == cardPackId);
                    if (matchPackConfig != null)
                    {
                        cardPack.SleeveId = matchPackConfig._sleeve_id;
                    }
                    else
                    {
                        cardPack.SleeveId = 3000011;
                    }
                }
                else
                    cardPack.SleeveId = 5070001;
            }
            Data.PackOpen.data = new PackOpenDetail {pack_list = cardPackList, reward_list = new List<Reward>()};
        }

        private CardDetailUI CreateCardDetailDialog()
        {
            var cardDetailDialog = DialogCreator.CreateCardDetailDialog(gameObject, "Detail");
            cardDetailDialog.IsShowFlavorTextButton = true;
            cardDetailDialog.IsShowVoiceButton = true;
            cardDetailDialog.IsShowEvolutionButton = true;
            // Created inactive, so the dialog stays hidden until something shows it.
            cardDetailDialog.gameObject.SetActive(false);
            return cardDetailDialog;
        }
    }
}
