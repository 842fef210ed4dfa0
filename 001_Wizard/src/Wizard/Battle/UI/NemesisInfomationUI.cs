using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// Nemesis infomation UI.
    /// </summary>
    public class NemesisInfomationUI : ClassInfomationUIBase
    {
        /// <summary>Play vfx.</summary>
        private VfxBase _playVfx;

        /// <summary>Class life.</summary>
        private int _classLife;

        /// <summary>Player itself BattlePlayerView</summary>
        private BattlePlayerViewBase _SelfBattlePlayerView;

        /// <summary>Resonate object.</summary>
        private GameObject _resonatePanel;

        /// <summary>Not Resonate object.</summary>
        private GameObject _notResonatePanel;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="player">the player.</param>
        /// <param name="battlePlayerView">the battlePlayerView.</param>
        public NemesisInfomationUI(BattlePlayerBase player, BattlePlayerViewBase battlePlayerView) : base(player)
        {
            // The view is kept so that alerts appear only while this side is touchable.
            _SelfBattlePlayerView = battlePlayerView;
        }

        /// <summary>
        /// Show infomation.
        /// </summary>
        /// <param name="playEffect">flag play effect.</param>
        public override void ShowInfomation(bool playEffect)
        {
            base.ShowInfomation(true);
            _infomationUI.SetActive(true);
            // The panels are refreshed on every show. playEffect decides whether the resonance
            // effect may play.
            UpdateResonance(playEffect);
        }

        /// <summary>
        /// Hide infomation.
        /// </summary>
        public override void HideInfomation()
        {
            base.HideInfomation();
            _infomationUI.SetActive(false);
        }

        /// <summary>
        /// Show alert.
        /// </summary>
        protected override void ShowAlert()
        {
            // Pressing while the view is not touchable shows nothing.
            if (!_SelfBattlePlayerView.IsTouchable())
            {
                return;
            }

            // Alert text depends on whether the deck count is odd or even.
            if (enp.DeckCardList.Count % 2 == 1)
            {
                AlertReset("Battle_0485");
            }
            else
            {
                // Even counts, including an empty deck with count 0, take this branch.
                AlertReset("Battle_0486");
            }
        }

        /// <summary>
        /// Hide alert.
        /// </summary>
        protected override void HideAlert()
        {
            if (_alertObject != null)
            {
                _alertObject.SetActive(false);
            }
        }

        /// <summary>
        /// Load resources.
        /// </summary>
        /// <param name="parent">parent transform.</param>
        /// <param name="isPlayer">true if self.</param>
        /// <returns>the vfx.</returns>
        public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            var seq = SequentialVfxPlayer.Create();
            seq.Register(base.LoadResources(parent, isPlayer));
            // Prefab setup is deferred into an InstantVfx, so it runs after the base LoadResources
            // vfx has played.
            seq.Register(InstantVfx.Create(() =>
            {
                // Load
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_8");

                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_8"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _informationButton = _infomationUI.GetComponent<WizardUIButton>();
                _informationButton.onPress.Add(new EventDelegate(ShowAlert));
                _informationButton.onRelease.Add(new EventDelegate(HideAlert));

                // Change resonance panel.
                _resonatePanel = _infomationUI.transform.Find("On").gameObject;
                _notResonatePanel = _infomationUI.transform.Find("Off").gameObject;

                // Set label text on both panels.
                string num = Data.SystemText.Get("Battle_0487");
                // Both panels get the same text, so switching the On panel does not change the
                // visible label.
                UILabel label1 = _notResonatePanel.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
                label1.text = num;
                UILabel label2 = _resonatePanel.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
                label2.text = num;

                List<GameObject> list = new List<GameObject>();
                list.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(list, true);

                // The badge is created hidden. Parity is first applied when ShowInfomation calls
                // UpdateResonance.
                _infomationUI.SetActive(false);
            }));

            return seq;
        }

        /// <summary>
        /// Set event for display information update.
        /// </summary>
        /// <param name="player">the player.</param>
        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent(player);
            // Every deck change rechecks parity with playEffect left at its default of true.
            player.OnChangeDeckAfterEvent += (count, skillProcessor, summonCards) =>
            {
                UpdateResonance();
            };
        }

        /// <summary>
        /// Reacquire the content of the Class Infomation UI and set to the default state.
        /// </summary>
        public override void Recovery()
        {
            base.Recovery();
            _infomationUI.SetActive(false);
            // Turning the object off and on makes Unity run OnDisable and OnEnable again on its
            // components.
            _infomationUI.SetActive(true);
        }

        /// <summary>
        /// Update resonance.
        /// </summary>
        /// <param name="playEffect">flag play effect.</param>
        private VfxBase UpdateResonance(bool playEffect = true)
        {
            VfxBase vfx = NullVfx.GetInstance();

            // The vfx manager comes from the BattleMgrBase singleton, not from the player's own
            // battle manager.
            VfxMgr btlVfxMgr = BattleMgrBase.GetIns().VfxMgr;

            // Until LoadResources has built the badge, the panels are null and nothing changes.
            if (_infomationUI != null)
            {
                // Changing display panel with even/odd
                if (enp.DeckCardList.Count % 2 == 1)
                {
                    // Only the On panel is switched. The Off panel keeps the state it has in the
                    // prefab.
                    _resonatePanel.SetActive(false);
                    // The last registered resonance effect is removed when the deck count turns
                    // odd.
                    btlVfxMgr.RemoveImmediateVfx(_playVfx);
                }
                else
                {
                    _resonatePanel.SetActive(true);

                    // Play Visual Effect
                    if (playEffect && !BattleMgrBase.GetIns().IsRecovery && _infomationUI != null && _infomationUI.activeSelf)
                    {
                        // The effect plays on every even update while the badge is visible and no
                        // recovery is running. For example, 31→30 plays it, 30→28 plays it again,
                        // and 30→29 removes it.
                        _playVfx = new LoadAndPlayEffectVfx("stt_act_resonance_1", "se_stt_act_resonance_1", _infomationUI.gameObject.transform, 0.0f);
                        btlVfxMgr.RegisterImmediateVfx(_playVfx);
                    }
                }
            }

            // The effect goes through the immediate queue, so callers always get NullVfx.
            return vfx;
        }
    }
}
