/*
 * Adds a hold-to-show button for a player that marks that player's cards of the LORD, LEGION and
 * LEVIN tribes with an icon. LoadResources builds the button in an instant step after the base
 * resources, wiring press to ShowIcon and ShowAlert and release to HideIcon and HideAlert.
 * ShowIcon attaches a RoyalIcon child to each matching card the first time and afterwards only
 * updates its sprite and position, while HideIcon just deactivates those children. SetUpEvent
 * supplies the player whose cards are read and keeps icons of cards entering play at the in-play
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI {
    public class RoyalInfomationUI : ClassInfomationUIBase {
        public RoyalInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase) {
            _SelfBattlePlayerView = battlePlayerView;
        }

        /// <summary>
        /// Assigned only in SetUpEvent; the press handlers and ShowAlert read it, so SetUpEvent has
        /// to run before the button is used.
        /// </summary>
        private BattlePlayerBase _player;
        private BattlePlayerViewBase _SelfBattlePlayerView;
        /// <summary>
        /// Local offsets of the icon within the card view, one for cards in hand and one for cards
        /// in play.
        /// </summary>
        static readonly Vector3 ICON_POS_INHAND = new Vector3(0, 32, -0.7f);
        static readonly Vector3 ICON_POS_INPLAY = new Vector3(0, 21, -1);

        public override void ShowInfomation(bool playEffect) {
            // Passes true to the base whatever playEffect is, then shows the button.
            base.ShowInfomation(true);
            this._infomationUI.SetActive(true);
        }

        public override void HideInfomation() {
            base.HideInfomation();
            this._infomationUI.SetActive(false);
        }

        protected override void ShowAlert() {
            // Hand cards count only for the local player; with no matching card in hand or in play
            // the alert shows the Battle_0453 text, otherwise no alert opens.
            var royalCardsInHand = SelectRoyalCard(this._player.HandCardList);
            var royalCardsInPlay = SelectRoyalCard(this._player.InPlayCards);

            if (this._SelfBattlePlayerView.IsTouchable()) {
                if (this._player.IsPlayer && royalCardsInHand.Count() > 0) {
                } else if (royalCardsInPlay.Count() > 0) {
                } else {
                    AlertReset("Battle_0453");
                }
            }
        }

        protected override void HideAlert() {
            // Does nothing when no alert object exists.
            if (this._alertObject != null) {
                this._alertObject.SetActive(false);
            }
        }

        public override VfxBase LoadResources(Transform parent, bool isPlayer) {
            // Steps play in order: the base class resources first, then one instant step that
            // builds this button.
            var result = SequentialVfxPlayer.Create();
            result.Register(base.LoadResources(parent, isPlayer));

            result.Register(InstantVfx.Create(() => {
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_2");
                // Loads the prefab, then adds a copy under the given parent at the class info
                // position for this side.
                this._infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_2"));
                this._infomationUI.transform.parent = parent;
                this._infomationUI.transform.localPosition = this.GetClassInfomationPosition(isPlayer);
                this._infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0435");

                this._informationButton = this._infomationUI.GetComponent<WizardUIButton>();
                // Press shows the icons and the alert, and release hides both, each in the order
                // registered.
                this._informationButton.onPress.Add(new EventDelegate(ShowIcon));
                this._informationButton.onPress.Add(new EventDelegate(ShowAlert));
                this._informationButton.onRelease.Add(new EventDelegate(HideIcon));
                this._informationButton.onRelease.Add(new EventDelegate(HideAlert));

                // Preloaded here so ShowIcon can instantiate it later through Get.
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/RoyalIcon");

                var Collider = this._infomationUI.GetComponent<BoxCollider>();
                var infomationUISprite = this._infomationUI.GetComponent<UISprite>();
                // The collider takes the sprite's width and height with depth 500 and is centered,
                // so the whole sprite takes presses.
                Collider.size = new Vector3(infomationUISprite.localSize.x, infomationUISprite.localSize.y, 500);
                Collider.center = new Vector3(0, 0, 0);

                var atlas = new List<GameObject> { this._infomationUI };
                UIManager.GetInstance().AttachAtlas(atlas, true);

                // Starts hidden until ShowInfomation activates it.
                this._infomationUI.SetActive(false);
            }));

            return result;
        }

        public override void SetUpEvent(BattlePlayerBase player) {
            base.SetUpEvent(player);
            this._player = player;

            // When a card enters play, its existing icon moves to the in-play offset; cards
            // without an icon yet are left alone.
            this._player.OnAddPlayCardEvent += (card) => {
                this.InitIconTrans(card.BattleCardView.GetChild("RoyalIcon"), false);
            };
        }

        public override void Recovery() {
            base.Recovery();
            // Toggling off and then on leaves the button shown after recovery.
            this._infomationUI.SetActive(false);
            this._infomationUI.SetActive(true);
        }

        private void InitIconTrans(GameObject icon, bool isInHand) {
            if (null == icon) {
                return;
            }

            icon.transform.localPosition = isInHand ? ICON_POS_INHAND : ICON_POS_INPLAY;
            icon.transform.localRotation = Quaternion.identity;
        }

        private void ShowIcon() {
            if (this._SelfBattlePlayerView.IsTouchable()) {
                var royalCardsInHand = SelectRoyalCard(this._player.HandCardList);
                var royalCardsInPlay = SelectRoyalCard(this._player.InPlayCards);

                // In-play cards come first; hand cards are added only for the local player,
                // matching ShowAlert.
                var cardList = royalCardsInPlay.ToList();
                if (this._player.IsPlayer) {
                    cardList.AddRange(royalCardsInHand.ToList());
                }

                GameObject icon = null;
                var newIconList = new List<GameObject> { };
                for (int i = 0 ; i < cardList.Count ; i++) {
                    icon = cardList[i].BattleCardView.GetChild("RoyalIcon");
                    // Cards without an icon get a new instance attached under the name RoyalIcon,
                    // so later presses reuse it; only new instances are collected for the atlas
                    // call.
                    if (null == icon) {
                        icon = UnityEngine.Object.Instantiate(GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/RoyalIcon"));
                        newIconList.Add(icon);
                        cardList[i].BattleCardView.AttachChild("RoyalIcon", icon, false);
                    }

                    // Sprite and position are refreshed on every press, since a card may have
                    // moved between hand and play.
                    RoyalIconSpriteChange(cardList[i].Tribe, icon);

                    InitIconTrans(icon, cardList[i].IsInHand);
                }
                UIManager.GetInstance().AttachAtlas(newIconList, true);
            }
        }

        private void HideIcon() {
            var royalCardsInHand = SelectRoyalCard(this._player.HandCardList);
            var royalCardsInPlay = SelectRoyalCard(this._player.InPlayCards);

            var cardList = royalCardsInPlay.ToList();
            // Hides icons in hand and in play for either side, and only deactivates them so
            // ShowIcon can reuse them.
            cardList.AddRange(royalCardsInHand.ToList());

            for (int i = 0 ; i < cardList.Count ; i++) {
                if (cardList[i].BattleCardView != null) {
                    var icon = cardList[i].BattleCardView.GetChild("RoyalIcon");
                    if (icon != null) {
                        icon.SetActive(false);
                    }
                }
            }
        }

        private void RoyalIconSpriteChange(CardBasePrm.TribeType tribe, GameObject gameObject) {
            // LORD, LEGION and LEVIN each map to their own sprite; any other tribe keeps the
            // current sprite, but the icon is still activated.
            if (tribe == CardBasePrm.TribeType.LORD) {
                gameObject.GetComponentInChildren<UISprite>(true).spriteName = "battle_icon_commander";
            } else if (tribe == CardBasePrm.TribeType.LEGION) {
                gameObject.GetComponentInChildren<UISprite>(true).spriteName = "battle_icon_officer";
            } else if (tribe == CardBasePrm.TribeType.LEVIN) {
                gameObject.GetComponentInChildren<UISprite>(true).spriteName = "battle_icon_levin";
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 対象のカードを絞り込む
        /// </summary>
        private IEnumerable<BattleCardBase> SelectRoyalCard(IEnumerable<BattleCardBase> cardList) {
            // Returns a lazy query, so each Count or ToList call walks the card list again.
            return cardList.Where(s => { return s.Tribe == CardBasePrm.TribeType.LORD || s.Tribe == CardBasePrm.TribeType.LEGION || s.Tribe == CardBasePrm.TribeType.LEVIN; });
        }
    };
};
