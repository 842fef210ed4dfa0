/*
 * Adds a class information button for a spell-boost player to the battle UI. LoadResources queues
 * the button's creation after the base resources. Pressing the button shows a count badge on each
 * card in hand that has spell charge, and may raise an alert; releasing it hides them. SetUpEvent
 * must run before any press, because ShowCount, HideCount and ShowAlert read the player it stores.
 * Each badge is created once per card view and then reused, so later presses only refresh its
 * label and reactivate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
    public class WitchInfomationUI : ClassInfomationUIBase
    {
        readonly Vector3 SPELL_CHARGE_COUNT_POSITION = new Vector3(-15f, 38f, -0.1f);       // 魔陣の溜まりカウントの表示位置

        /// <summary>
        /// Set only in SetUpEvent, not in the constructor.
        /// </summary>
        BattlePlayerBase _player;
        BattlePlayerViewBase _SelfBattlePlayerView;
        public WitchInfomationUI(BattlePlayerBase battlePlayerBase, BattlePlayerViewBase battlePlayerView) : base(battlePlayerBase)
        {
            _SelfBattlePlayerView = battlePlayerView;
        }

        public override void ShowInfomation(bool playEffect)
        {
            // Passes true whatever playEffect is.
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
            var selectedCardList = SelectSpellBoostCard(_player.HandCardList);

            // 【探索道中】魔術師職説明ダイアログアラート条件追加
            if (_SelfBattlePlayerView.IsTouchable() && selectedCardList.Count() <= 0)
            {
                AlertReset("Battle_0454");
            }
        }

        protected override void HideAlert()
        {
            if (_alertObject != null)
            {
                _alertObject.SetActive(false);
            }
        }

        /// <summary>
        /// リソースの読み込み
        /// </summary>
        public override VfxBase LoadResources(Transform parent, bool isPlayer)
        {
            var sequentialVfxPlayer = SequentialVfxPlayer.Create();
            // The base result is registered first, so this UI's setup is queued behind it.
            sequentialVfxPlayer.Register(base.LoadResources(parent, isPlayer));
            sequentialVfxPlayer.Register(InstantVfx.Create(() =>
            {
                // 魔術師情報表示UIのロード
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_3");
                // The prefab is loaded by path and then fetched by the same path to instantiate
                // under parent.
                _infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_3"));
                _infomationUI.transform.parent = parent;
                _infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);
                _infomationUI.transform.Find("Label").GetComponent<UILabel>().text = Data.SystemText.Get("Battle_0436");
                _informationButton = _infomationUI.GetComponent<WizardUIButton>();
                // Handlers run in the order added: on press the counts show and then the alert; on
                // release the counts hide and then the alert.
                _informationButton.onPress.Add(new EventDelegate(ShowCount));
                _informationButton.onPress.Add(new EventDelegate(ShowAlert));   //【探索道中】ダイアログのアラート表示を追加
                _informationButton.onRelease.Add(new EventDelegate(HideCount));
                _informationButton.onRelease.Add(new EventDelegate(HideAlert)); //【探索道中】ダイアログのアラート非表示を追加
                // 魔術師情報表示UIのロード完了

                // 魔術スタックの表示UIのロード
                GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/SpellBoostCount");
                // 魔術師情報のUIもクリック判定操作用に当たり判定を登録しておく
                var overlapCollider = _infomationUI.GetComponent<BoxCollider>();
                var sprite = _infomationUI.GetComponent<UISprite>();
                // The collider takes the sprite's width and height and a depth of 500, so taps hit
                // the whole button face.
                overlapCollider.size = new Vector3(sprite.localSize.x, sprite.localSize.y, 500);
                overlapCollider.center = new Vector3(0f, 0f, 0f);

                // atlasに登録しておく
                List<GameObject> attachedObjects = new List<GameObject>();
                attachedObjects.Add(_infomationUI);
                UIManager.GetInstance().AttachAtlas(attachedObjects, true);

                // Starts hidden until ShowInfomation activates it.
                _infomationUI.SetActive(false);
            }));
            return sequentialVfxPlayer;
        }

        public override void SetUpEvent(BattlePlayerBase player)
        {
            base.SetUpEvent(player);
            _player = player;
        }

        public override void Recovery()
        {
            base.Recovery();
            _infomationUI.SetActive(false);
            // Turning the object off and back on re-runs Unity's disable and enable handling for
            // it.
            _infomationUI.SetActive(true);
        }

        void ShowCount()
        {
            // Does nothing while the view is not touchable or a selection is in progress.
            if (_SelfBattlePlayerView.IsTouchable() && !IsSelectNow)
            {
                var selectedCardList = SelectSpellBoostCard(_player.HandCardList);
                var attachCards = selectedCardList.ToList();
                if (_player.IsPlayer)
                {
                    // For the local player the same cards are added a second time; on that pass
                    // the HasChild check finds the badge already attached and only refreshes it.
                    attachCards.AddRange(selectedCardList.ToList());
                }

                var attachedObjects = new List<GameObject>();
                for (int i = 0; i < attachCards.Count; i++)
                {
                    // Each card view gets one badge, kept as a named child and reused on later
                    // presses.
                    if (!attachCards[i].BattleCardView.HasChild("SpellBoostCount"))
                    {
                        var spellBoostCount = UnityEngine.Object.Instantiate(GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/SpellBoostCount"));
                        spellBoostCount.transform.localPosition = SPELL_CHARGE_COUNT_POSITION;
                        attachedObjects.Add(spellBoostCount);
                        attachCards[i].BattleCardView.AttachChild("SpellBoostCount", spellBoostCount, false);
                    }
                    SpellBoostCountChange(attachCards[i].SpellChargeCount, attachCards[i].BattleCardView.GetChild("SpellBoostCount"));
                }
                // Only the badges created in this call are registered with the atlas.
                UIManager.GetInstance().AttachAtlas(attachedObjects, true);
            }
        }

        void HideCount()
        {
            // Badges are only deactivated, never destroyed, so ShowCount can reuse them.
            var selectedCardList = SelectSpellBoostCard(_player.HandCardList);
            var attachCards = selectedCardList.ToList();
            for (int i = 0; i < attachCards.Count; i++)
            {
                var convertViewChild = attachCards[i].BattleCardView.GetChild("SpellBoostCount");
                if (convertViewChild != null)
                {
                    convertViewChild.SetActive(false);
                }
            }
        }

        private void SpellBoostCountChange(int count, GameObject SpellBoostCount)
        {
            // Rotation is reset and the badge is reactivated on every refresh, because HideCount
            // only turns it off.
            SpellBoostCount.transform.Find("Label").GetComponent<UILabel>().text = count.ToString();
            SpellBoostCount.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            SpellBoostCount.gameObject.SetActive(true);
        }

        IEnumerable<BattleCardBase> SelectSpellBoostCard(IEnumerable<BattleCardBase> cardList)
        {
            // A lazy filter, evaluated again each time it is enumerated, so every call sees the
            // hand as it is then.
            return cardList.Where(s => s.HasSpellCharge == true);
        }
    }
}
