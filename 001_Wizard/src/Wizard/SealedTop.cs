/*
 * Runs the sealed top screen as three steps, each with an init coroutine that shows its panel and
 * a final action that hides it. On every open, the screen asks the server for the sealed state and
 * picks a step from SealedData. ChangeStep always runs the old step's final action before the new
 * step's init. Button handlers send tasks to the server; in their callbacks they either switch
 * step or leave for another scene (pack opening, deck edit, battle, my page). Textures loaded for
 * the class buttons are tracked and released when the screen closes.
 */
namespace Wizard
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Cute;
    using UnityEngine;

    /// <summary>
    /// シールド戦のトップ画面 (ViewScene.Sealed). The entry is made from my page; here the run goes
    /// on from the top answer, one step at a time, each with its setup coroutine and its final
    /// action (SealedStepFuncs): the class pick, whose decision opens the card packs
    /// (SealedCardPackOpen, then the deck editing); the run itself (deck editing, battles, finish,
    /// retire); and the reward, where one card of the candidates is picked and the rewards are shown
    /// before my page.
    /// </summary>
    public class SealedTop : UIBase
    {
        /// <summary>
        /// Each value selects one panel, and _stepFuncs maps it to that panel's init and final
        /// pair.
        /// </summary>
        private enum Step
        {
            ClassSelect,
            Main,
            Reward,
        }

        [SerializeField] private GameObject _classSelectRoot;
        [SerializeField] private UIButton[] _classButtons;
        [SerializeField] private GameObject _mainRoot;
        [SerializeField] private UILabel _winLabel;
        [SerializeField] private UILabel _loseLabel;
        [SerializeField] private UIButton _deckEditButton;
        [SerializeField] private UIButton _battleButton;
        [SerializeField] private UIButton _finishButton;
        [SerializeField] private UIButton _retireButton;
        [SerializeField] private GameObject _rewardRoot;
        [SerializeField] private UIButton[] _rewardCardButtons;

        /// <summary>
        /// Built once in onFirstStart. _currentStep stays null until the first ChangeStep after
        /// each open.
        /// </summary>
        private Dictionary<Step, SealedStepFuncs> _stepFuncs;
        private SealedStepFuncs _currentStep;
        /// <summary>
        /// Holds the asset paths loaded by InitClassSelect, so that onClose can release the same
        /// group.
        /// </summary>
        private readonly List<string> _assetPathList = new List<string>();

        private static SealedData SealedData
        {
            get { return Data.ArenaData.SealedData; }
        }

        public override void onFirstStart()
        {
            IsShowFooterMenu = false;
            // The top bar's back target is my page.
            UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Arena_NewMode"), UIManager.ViewScene.MyPage, false, null);

            _stepFuncs = new Dictionary<Step, SealedStepFuncs>
            {
                { Step.ClassSelect, new SealedStepFuncs(InitClassSelect, () => _classSelectRoot.SetActive(false)) },
                { Step.Main, new SealedStepFuncs(InitMain, () => _mainRoot.SetActive(false)) },
                { Step.Reward, new SealedStepFuncs(InitReward, () => _rewardRoot.SetActive(false)) },
            };
            // クラスはボタンの順 (1から)
            for (int i = 0; i < _classButtons.Length; i++)
            {
                // Button i stands for class MIN + i. The local copy gives each lambda its own
                // value, because a lambda that captured i would see the loop's final value.
                int classId = (int)CardBasePrm.ClanType.MIN + i;
                EventDelegate.Add(_classButtons[i].onClick, () => OnSelectClass(classId));
            }
            for (int i = 0; i < _rewardCardButtons.Length; i++)
            {
                int index = i;
                // The candidate is read from SealedData when the button is clicked, not when it is
                // bound. InitReward hides every button whose index is past the list's count, so a
                // visible button has an index inside the list.
                EventDelegate.Add(_rewardCardButtons[i].onClick, () => OnSelectRewardCard(SealedData.RewardCardCandidateList[index]));
            }
            EventDelegate.Add(_deckEditButton.onClick, () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.SealedDeckEdit));
            EventDelegate.Add(_battleButton.onClick, OnPushBattleButton);
            // Finishing makes no server call here; InitReward sends SealedFinishTask when there
            // are no reward candidates yet.
            EventDelegate.Add(_finishButton.onClick, () => StartCoroutine(ChangeStep(Step.Reward)));
            EventDelegate.Add(_retireButton.onClick, OnPushRetireButton);
        }

        /// <summary>
        /// All panels are hidden and _currentStep is cleared before the state is fetched again, so
        /// the first ChangeStep after opening calls no final action.
        /// </summary>
        protected override void onOpen()
        {
            UIManager.GetInstance().ShowFooterMenu(false);
            _classSelectRoot.SetActive(false);
            _mainRoot.SetActive(false);
            _rewardRoot.SetActive(false);
            _currentStep = null;
            StartCoroutine(OpenCoroutine());
        }

        protected override void onClose()
        {
            // Clearing the list after release means the next close releases only the paths loaded
            // after that point.
            Toolbox.ResourcesManager.RemoveAssetGroup(_assetPathList);
            _assetPathList.Clear();
        }

        /// <summary>
        /// トップの答えから段階を決める: クラス未選択ならクラス選択、リタイア済みなら報酬、あとは対戦
        /// </summary>
        private IEnumerator OpenCoroutine()
        {
            var task = new SealedTopTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task));
            // The step is chosen, and the view reported ready, only after the top task succeeds.
            while (!task.IsResultSuccess)
                yield return null;

            // A class id of 0 means no class is chosen yet, whatever the retire flag says.
            // Otherwise, a retire flag of anything but true leads to Main.
            Step step = SealedData.SelectedClassId == 0 ? Step.ClassSelect : SealedData.IsRetired == true ? Step.Reward : Step.Main;
            yield return StartCoroutine(ChangeStep(step));
            // Called only after the step's init coroutine has finished, so the chosen panel is
            // already showing.
            UIManager.GetInstance().OnReadyViewScene();
        }

        /// <summary>
        /// Calling this again for the current step still hides its panel and then runs its init
        /// again.
        /// </summary>
        private IEnumerator ChangeStep(Step step)
        {
            if (_currentStep != null)
                _currentStep.FinalFunc();
            _currentStep = _stepFuncs[step];
            yield return StartCoroutine(_currentStep.InitFunc());
        }

        /// <summary>
        /// クラスの絵を読み込み、クラスのボタンに貼ってからクラス選択を出す
        /// </summary>
        private IEnumerator InitClassSelect()
        {
            bool isLoaded = false;
            var request = new SealedClassSelectLoadRequest { LoadEndCallback = () => isLoaded = true };
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            var skinNames = new List<string>();
            for (int i = 0; i < _classButtons.Length; i++)
            {
                // The skin id is written with two digits, so 7 becomes "07". The names are kept so
                // the second loop can build the matching paths.
                skinNames.Add(dataMgr.GetCharaPrmByClassId((int)CardBasePrm.ClanType.MIN + i, true).skin_id.ToString("00"));
                request.LoadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(skinNames[i], ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
            }
            // These paths are recorded before loading starts, so onClose releases them even if the
            // screen closes mid-load.
            _assetPathList.AddRange(request.LoadAssetList);
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(request.LoadAssetList, request.LoadEndCallback));
            while (!isLoaded)
                yield return null;

            // 各クラスのボタンに絵を貼る
            for (int i = 0; i < _classButtons.Length; i++)
            {
                // Each button takes the first UITexture among its children, in the same order as
                // the class ids.
                _classButtons[i].GetComponentInChildren<UITexture>().mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(
                    Toolbox.ResourcesManager.GetAssetTypePath(skinNames[i], ResourcesManager.AssetLoadPathType.ClassCharaBase, true));
            }
            _classSelectRoot.SetActive(true);
        }

        /// <summary>
        /// クラスを決めたらパックを開ける
        /// </summary>
        private void OnSelectClass(int classId)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            // The screen moves to pack opening only from the task's callback, after the server has
            // taken the class.
            StartCoroutine(Toolbox.NetworkManager.Connect(new SealedSelectClassTask(classId), result =>
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.SealedCardPackOpen);
            }));
        }

        /// <summary>
        /// デッキと戦績を新しくして出す。デッキが揃うまで対戦できない
        /// </summary>
        private IEnumerator InitMain()
        {
            // Card info is fetched on each entry to Main, so the win and loss counts and the deck
            // state match the server.
            var task = new SealedGetCardInfoTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task));
            while (!task.IsResultSuccess)
                yield return null;

            _winLabel.text = SealedData.WinCount.ToString();
            _loseLabel.text = SealedData.LoseCount.ToString();
            // The battle button is greyed while the deck is incomplete, and OnPushBattleButton
            // also returns early in that case.
            UIManager.SetObjectToGrey(_battleButton.gameObject, !SealedData.IsDeckCompleted);
            _mainRoot.SetActive(true);
        }

        private void OnPushBattleButton()
        {
            if (!SealedData.IsDeckCompleted)
                return;

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            // The battle type, deck id, player class and deck contents are all set on DataMgr
            // before the scene changes to the battle scene.
            dataMgr.m_BattleType = DataMgr.BattleType.SEALED;
            dataMgr.SetSelectDeckId(SealedData.EntryId);
            dataMgr.SetSelectDefDeck(false);
            dataMgr.SetPlayerCharaIdByClassId(SealedData.SelectedClassId, true);
            // Each deck id is mapped through GetSealedCardInfo to its OriginalCardId before it is
            // handed to the battle.
            dataMgr.SetCurrentDeckData(SealedData.DeckData.GetCardIdList().Select(id => SealedData.GetSealedCardInfo(id).OriginalCardId));
            dataMgr.SetPlayerSleeveId(3000011L);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
        }

        private void OnPushRetireButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            SystemText systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
            dialog.SetTitleLabel(systemText.Get("Common_0051"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Dia_Arena_006_Button"), null, null);
            // Retiring starts only from the dialog's first button; after the server responds, the
            // screen moves to the reward step.
            dialog.onPushButton1 = () => StartCoroutine(Toolbox.NetworkManager.Connect(new SealedRetireTask(), result =>
            {
                StartCoroutine(ChangeStep(Step.Reward));
            }));
        }

        /// <summary>
        /// 報酬のカード候補を出す。候補がまだ無ければ (終了) 育成を終える
        /// </summary>
        private IEnumerator InitReward()
        {
            // With no candidates yet, the finish task is sent and waited on before the buttons are
            // laid out.
            if (SealedData.RewardCardCandidateList.Count == 0)
            {
                var task = new SealedFinishTask();
                StartCoroutine(Toolbox.NetworkManager.Connect(task));
                while (!task.IsResultSuccess)
                    yield return null;
            }

            for (int i = 0; i < _rewardCardButtons.Length; i++)
            {
                // Button i is shown only while i is below the candidate count. For example, with 3
                // candidates and 4 buttons, the fourth is hidden.
                _rewardCardButtons[i].gameObject.SetActive(i < SealedData.RewardCardCandidateList.Count);
            }
            _rewardRoot.SetActive(true);
        }

        /// <summary>
        /// 選んだカードを送り、受け取った報酬を出してからマイページへ
        /// </summary>
        private void OnSelectRewardCard(int cardId)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            StartCoroutine(Toolbox.NetworkManager.Connect(new SealedSelectPhantomCardTask(cardId), result =>
            {
                // The reward dialog is built from SealedData.RewardList in the task's callback, so
                // it shows the rewards after the server has taken the pick; closing it returns to
                // my page.
                DialogBase dialog = DialogCreator.CreateSupplyReceiveDialog(SealedData.RewardList);
                dialog.SetTitleLabel(Data.SystemText.Get("Mail_0021"));
                dialog.OnClose = () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
            }));
        }
    }
}
