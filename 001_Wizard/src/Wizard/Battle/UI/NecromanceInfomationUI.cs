using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;
using static Wizard.Data;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// Necromance infomation UI.
    /// </summary>
    public class NecromanceInfomationUI : ClassInfomationUIBase
    {
        /// <summary>The label1.</summary>
        private UILabel _label1;

        /// <summary>The player.</summary>
        private BattlePlayerBase _player;

        /// <summary>Player itself BattlePlayerView</summary>
        private BattlePlayerViewBase _SelfBattlePlayerView;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="battlePlayerBase">the BattlePlayerBase.</param>
        /// <param name="battlePlayerView">the battlePlayerView.</param>
        public NecromanceInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase)
        {
            // The view is kept so that pressing the badge shows an alert only while this side is
            // touchable.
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
            // The alert shows only while the view is touchable. Release always goes through
            // HideAlert.
            if (_SelfBattlePlayerView.IsTouchable())
            {
                AlertReset("Battle_0459");
            }
        }

        /// <summary>
        /// Hide alert.
        /// </summary>
        protected override void HideAlert()
        {
            // A release can come without a matching alert, so the alert object may not exist yet.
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
            // Prefab setup is deferred into an InstantVfx, so it runs only after the base
            // LoadResources vfx has played.
            seq.Register(InstantVfx.Create(() =>
            {
                // Load
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_5");

                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_5"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _informationButton = _infomationUI.GetComponent<WizardUIButton>();
                _informationButton.onPress.Add(new EventDelegate(ShowAlert));
                _informationButton.onRelease.Add(new EventDelegate(HideAlert));

                // Label.
                _label1 = _infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
                // The label reads "0" until the first grave count is applied.
                _label1.text = "0";
                _label1.gameObject.SetActive(true);

                List<GameObject> list = new List<GameObject>();
                list.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(list, true);

                // The badge is created hidden. ShowInfomation activates it.
                _infomationUI.SetActive(false);

                // An update can arrive before the label exists. In that case UpdateGraveCount only
                // stored the player, so the count is applied now.
                if (_player != null)
                {
                    UpdateGraveCount(_player);
                }
            }));

            return seq;
        }

        /// <summary>
        /// Set eventfor update grave count.
        /// </summary>
        /// <param name="player">the BattlePlayerBase.</param>
        public override void SetUpEvent(BattlePlayerBase player)
        {
            // Both handlers recount the whole cemetery list, so repeated events just produce the
            // same number again.
            base.SetUpEvent(player);

            // Anim and that grave count is updated after target's soul comes in.
            player.OnAddCemeteryAfterEvent += () =>
            {
                UpdateGraveCount(player);
                // This handler adds no animation of its own. The label change is queued separately
                // as an immediate vfx.
                return NullVfx.GetInstance();
            };

            // Changing grave count after Necromance.
            player.OnNecromance += (card, skillProcessor) =>
            {
                UpdateGraveCount(player);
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
        /// Update grave count.
        /// </summary>
        /// <param name="player">the BattlePlayerBase.</param>
        private void UpdateGraveCount(BattlePlayerBase player)
        {
            // Events can fire before LoadResources has created the label. The player is remembered
            // so the count can be applied once the label exists.
            if (_label1 == null)
            {
                _player = player;
                return;
            }

            // The count is taken when the vfx runs, not when it is registered.
            player.BattleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
            {
                // For example, a cemetery of 5 cards with 2 IsClass cards shows 3, and an empty
                // cemetery shows 0.
                var count = 0;
                for (var i = 0; i < player.CemeteryList.Count; ++i)
                {
                    if (!player.CemeteryList[i].IsClass)
                    {
                        count++;
                    }
                }

                _label1.text = count.ToString();
                _label1.gameObject.SetActive(true);
            }));
        }
    }
}
