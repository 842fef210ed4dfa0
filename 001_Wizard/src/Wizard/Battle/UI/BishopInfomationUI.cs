/*
 * Gives the bishop class a press-and-hold info button. While the button is held, small panels show
 * the cost, attack, life and name of the normal-type summon tokens on the player's chant-field
 * cards, and an alert appears when no card qualifies. LoadResources queues the button's creation
 * after the base resources. Pressing the button runs ShowInfo and ShowAlert, and releasing it runs
 * HideInfo and HideAlert. Both halves rebuild the card list from the player set in SetUpEvent, so
 * SetUpEvent and the queued creation must both have run before the button, ShowInfomation,
 * HideInfomation or Recovery are used. Token panels are made once per card and token index, then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
    public class BishopInfomationUI : ClassInfomationUIBase
    {
        /// <summary>
        /// Base local y offsets for token panels on hand cards and on cards in play; each further
        /// token on the same card sits 17 units higher.
        /// </summary>
        private readonly float HANDCARD_YPOSITION = 40;
        private readonly float INPLAYCARD_YPOSITION = 15;

        private UILabel _summonName;
        private UILabel _cost;
        private UILabel _attack;
        private UILabel _life;
        private UITexture _summonTexture;
        /// <summary>
        /// Set only by SetUpEvent; every press and release handler reads its hand and in-play
        /// lists.
        /// </summary>
        private BattlePlayerBase _player;
        private BattlePlayerViewBase _SelfBattlePlayerView;

        /// <summary>
        /// Only stores the view; the player the handlers need arrives later through SetUpEvent.
        /// </summary>
        public BishopInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase)
        {
            _SelfBattlePlayerView = battlePlayerView;
        }

        public override void ShowInfomation(bool playEffect)
        {
            // Passes true to the base whatever playEffect holds.
            base.ShowInfomation(true);
            _infomationUI.SetActive(true);
        }
        public override void HideInfomation()
        {
            base.HideInfomation();
            _infomationUI.SetActive(false);
        }

        protected override void ShowAlert()
        {
            // Gathers cards the same way ShowInfo does: in-play chant-field cards always count,
            // hand cards only when IsPlayer is true.
            IEnumerable<BattleCardBase> handSummon = SelectSummonChantField(_player.HandCardList);
            IEnumerable<BattleCardBase> chantSummon = SelectSummonChantField(_player.InPlayCards);

            List<BattleCardBase> list = chantSummon.ToList();

            if (_player.IsPlayer)
            {
                list.AddRange(handSummon.ToList());
            }

            // The alert appears only when the view accepts touches and no card qualifies, so a
            // side whose IsPlayer is false gets it even when its hand holds such cards.
            if (_SelfBattlePlayerView.IsTouchable() && list.Count <= 0)
            {
                AlertReset("Battle_0460");
            }
        }

        protected override void HideAlert()
        {
            // Guards the case where no alert object has been made yet.
            if (_alertObject != null)
            {
                _alertObject.SetActive(false);
            }
        }

        public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            // The base resources play first, then the instant step that builds this class's
            // button.
            SequentialVfxPlayer seqPlayer = SequentialVfxPlayer.Create();
            seqPlayer.Register(base.LoadResources(parent, isPlayer));
            var instantvfx = InstantVfx.Create(() =>
            {
                // Loads the prefab before Get so the lookup right after finds it.
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_7");

                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_7"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0441");

                _informationButton = _infomationUI.GetComponent<WizardUIButton>();
                // Press and release each carry two handlers, so token panels and the alert are
                // shown and hidden together.
                _informationButton.onPress.Add(new EventDelegate(ShowInfo));
                _informationButton.onPress.Add(new EventDelegate(ShowAlert));
                _informationButton.onRelease.Add(new EventDelegate(HideInfo));
                _informationButton.onRelease.Add(new EventDelegate(HideAlert));

                // Preloaded so ShowInfo can Get the token panel prefab without loading it on
                // press.
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/BishopSummonInfomation");

                var collider = _infomationUI.GetComponent<BoxCollider>();
                var collisionSprite = _infomationUI.GetComponent<UISprite>();
                // Sizes the touch box to the sprite's width and height, 500 deep and centred on
                // the object.
                collider.size = new Vector3(collisionSprite.localSize.x, collisionSprite.localSize.y, 500f);
                collider.center = new Vector3(0f, 0f, 0f);

                // アトラスを設定する
                List<GameObject> attachTarget = new List<GameObject>();
                attachTarget.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(attachTarget, true);

                // Starts hidden until ShowInfomation activates it.
                _infomationUI.SetActive(false);
            });


            seqPlayer.Register(instantvfx);
            return seqPlayer;
        }

        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent(player);
            // Must run before any press or release, since every handler dereferences _player.
            _player = player;
        }

        public override void Recovery()
        {
          base.Recovery();
          // Turning the object off and on again makes Unity run the disable and enable callbacks
          // on its components, and leaves it visible.
          _infomationUI.SetActive(false);
          _infomationUI.SetActive(true);
        }

        private void ShowInfo()
        {
            // Nothing is shown while the view refuses touches; HideInfo has no such check and
            // hides whatever panels exist.
            if (!_SelfBattlePlayerView.IsTouchable())
            {
                return;
            }

            IEnumerable<BattleCardBase> handSummon = SelectSummonChantField(_player.HandCardList);
            IEnumerable<BattleCardBase> chantSummon = SelectSummonChantField(_player.InPlayCards);

            List<BattleCardBase> list = chantSummon.ToList();

            if (_player.IsPlayer)
            {
                list.AddRange(handSummon.ToList());
            }

            List<GameObject> attachTarget = new List<GameObject>();
            for (int i = 0; i < list.Count; i++)
            {
                // j counts only normal-type tokens, so a card with tokens normal, other, normal
                // gets panels _0 and _1.
                for (int j = 0; j < GetSummonCard(list[i]).Count(); j++)
                {
                    // Panels are keyed by token index on each card view and built once; later
                    // presses reuse them without refilling their labels.
                    if (!list[i].BattleCardView.HasChild("BishopSummonInfomation_" + j))
                    {
                        GameObject obj = UnityEngine.Object.Instantiate(GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/BishopSummonInfomation"));
                        attachTarget.Add(obj);

                        list[i].BattleCardView.AttachChild("BishopSummonInfomation_" + j, obj, false);

                        // The token id is turned to text and parsed back to look up its cost,
                        // attack, life and name in the card master.
                        string cardId = GetSummonCard(list[i])[j].ToString();

                        obj.transform.Find("Infomation/Cost").Find("Label").gameObject.GetComponent<UILabel>().text
                            = CardMaster.GetInstanceForBattle().GetCardParameterFromId(int.Parse(cardId)).Cost.ToString();

                        obj.transform.Find("Infomation/Attack").Find("Label").gameObject.GetComponent<UILabel>().text
                            = CardMaster.GetInstanceForBattle().GetCardParameterFromId(int.Parse(cardId)).Atk.ToString();

                        obj.transform.Find("Infomation/Life").Find("Label").gameObject.GetComponent<UILabel>().text
                            = CardMaster.GetInstanceForBattle().GetCardParameterFromId(int.Parse(cardId)).Life.ToString();

                        obj.transform.Find("Infomation/CardName").gameObject.GetComponent<UILabel>().text
                           = CardMaster.GetInstanceForBattle().GetCardParameterFromId(int.Parse(cardId)).CardName;

                        // Later cards in the list draw above earlier ones.
                        obj.GetComponent<UIPanel>().sortingOrder = i + 1;
                    }

                    list[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).SetActive(true);
                    list[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localEulerAngles = Vector3.zero;
                    // In play the panel sits at x 5, y 15 + 17j; in hand at x -4, y 40 + 17j. The
                    // second token on a hand card lands at (-4, 57, -0.1).
                    list[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localPosition
                        = new Vector3(!list[i].IsInHand ? 5f : -4f, (17 * j) + (!list[i].IsInHand ? INPLAYCARD_YPOSITION : HANDCARD_YPOSITION), -0.1f);
                    list[i].BattleCardView.GetChild("BishopSummonInfomation_" + j).transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                }
            }
            // Only panels created on this press get the atlas; reused ones already have it.
            UIManager.GetInstance().AttachAtlas(attachTarget, true);
        }

        private void HideInfo()
        {
            IEnumerable<BattleCardBase> handSummon = SelectSummonChantField(_player.HandCardList);
            IEnumerable<BattleCardBase> chantSummon = SelectSummonChantField(_player.InPlayCards);

            List<BattleCardBase> list = chantSummon.ToList();
            // Hand cards are always included here, unlike on the show path, so panels on any hand
            // card get hidden.
            list.AddRange(handSummon.ToList());

            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < GetSummonCard(list[i]).Count(); j++)
                {
                    GameObject obj = list[i].BattleCardView.GetChild("BishopSummonInfomation_" + j);

                    // A card can lack a panel for an index, for example when ShowInfo returned
                    // early, so missing children are skipped.
                    if (obj != null)
                    {
                        obj.SetActive(false);
                    }
                }
            }
        }

        private IEnumerable<BattleCardBase> SelectSummonChantField(IEnumerable<BattleCardBase> cardList)
        {
            // Evaluated lazily, so each ToList call reads the card list as it stands at that
            // moment.
            return cardList.Where(s => s.IsChantField && GetSummonCard(s) != null);
        }

        private int[] GetSummonCard(BattleCardBase ownerCard)
        {
            // Keeps the token ids whose card master entry has CharType NORMAL; an empty array
            // means the card gets no panels.
            return ownerCard.BaseParameter.SummonTokenId.Where(s => CardMaster.GetInstanceForBattle().GetCardParameterFromId(s).CharType == CardBasePrm.CharaType.NORMAL).ToArray();
        }
    }
}
