/*
 * Opens the choice-selection screen for a skill's candidate cards. It fades in the overlay, then
 * hides card attack effects for the candidates. Next it loads any unloaded candidate resources in
 * parallel and moves the candidates into the choice holder, turned and scaled. Finally it runs the
 * hand-card arrangement in parallel with a CHOICE_UI_TIME wait followed by the selection UI. Steps
 * are built at construction, but positions and UI calls run only when each step plays. Nothing is
 * registered during recovery.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StartChoiceSelectVfx : Wizard.Battle.View.Vfx.SequentialVfxPlayer
    {
        /// <summary>
        /// Applied as local Euler angles, this turns each candidate half a turn about the Y axis
        /// when it enters the holder.
        /// </summary>
        readonly Vector3 CARD_REVERSE_ROTATION = new Vector3(0, 180, 0);
        readonly Vector3 CHOICE_CARD_SCALE = new Vector3(4, 4, 31.25f);
        /// <summary>
        /// Public, so other code can match the delay before the selection UI appears.
        /// </summary>
        public const float CHOICE_UI_TIME = 0.3f;

        IList<BattleCardBase> _targetCards = null;

        BattleCardBase _actCard = null;

        public StartChoiceSelectVfx(BattleCardBase actCard, IList<BattleCardBase> list, SkillBase skill,bool isHandSelect = false, bool isEvolve = false)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
            _targetCards = list;
            _actCard = actCard;
            Register<VfxBase>(StartSelectVfx(isHandSelect ,skill , isEvolve));
        }

        private VfxBase StartSelectVfx(bool isHandSelect ,SkillBase skill ,bool isEvolve)
        {
            SequentialVfxPlayer SelectVfx = SequentialVfxPlayer.Create();

            //１枚ずつ詠唱して選択する際に裏側に表示したオーバレイをこの段階で開始しておく
            SelectVfx.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                //フィールドカードのオーバレイ
                BattleMgrBase.GetIns().SubUIOverLayBG.PlayForward();
            }));

            SelectVfx.Register<VfxBase>(HideNonTargetCardAttackEffects());

            ParallelVfxPlayer ParallelVfx = ParallelVfxPlayer.Create();

            // Read at construction: if the acting card's view object is active at that moment, its
            // position is re-read at play time.
            var fromDeck = _actCard.BattleCardView.GameObject.activeSelf;

            var startCardPosition = _actCard.BattleCardView.Transform.position;
            if (fromDeck)
            {
                // The start position is refreshed when the step runs, because the card may have
                // moved since construction.
                SelectVfx.Register<InstantVfx>(InstantVfx.Create(() => startCardPosition = _actCard.BattleCardView.Transform.position));
                // For a hand selection the acting card is hidden after a short wait. The wait lets
                // the earlier activation reach the screen first.
                if (isHandSelect)
                {
                    //ゲーム画面にカードを表示させるために、表示フラグを切り替えた後一フレーム待つ
                    SelectVfx.Register<WaitVfx>(WaitVfx.Create(0.01f));
                    SelectVfx.Register<InstantVfx>(InstantVfx.Create(() => _actCard.BattleCardView.GameObject.SetActive(false)));
                }
            }

            //スキルで発生した発見で見つかったカードのデータをエフェクトの事前ロードように保管しておく
            foreach (BattleCardBase card in _targetCards)
            {
                // Only candidates whose resources are not yet loaded add a load step, so a fully
                // loaded list leaves the parallel player empty.
                if (!card.BattleCardView.IsLoadResorces)
                {
                    ParallelVfx.Register<VfxBase>(card.LoadResource());
                }
            }

            SelectVfx.Register<ParallelVfxPlayer>(ParallelVfx);
            SelectVfx.Register<InstantVfx>(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER);

                var holder = BattleMgrBase.GetIns().ChoiceCardHolder.transform;
                // For evolution, each candidate gets its own slot from CalculatePositions for that
                // many cards. Otherwise all candidates start stacked at the acting card's
                // position.
                if (isEvolve)
                {
                    IList<Vector3> positions = SkillSelectHandCardsVfx.CalculatePositions(_targetCards.Count,true);

                    for (int i = 0; i < _targetCards.Count; i++)
                    {
                        var cardView = _targetCards[i].BattleCardView;
                        cardView.Transform.SetParent(holder);

                        // positions is indexed by candidate, so it must hold at least
                        // _targetCards.Count entries.
                        cardView.GameObject.transform.position = positions[i];
                        cardView.GameObject.transform.localEulerAngles = CARD_REVERSE_ROTATION;
                        cardView.CardWrapObject.transform.localScale = CHOICE_CARD_SCALE;
                    }
                }
                else
                {
                    foreach (var card in _targetCards)
                    {
                        var cardView = card.BattleCardView;
                        cardView.Transform.SetParent(holder);

                        cardView.GameObject.transform.position = startCardPosition;
                        cardView.GameObject.transform.localEulerAngles = CARD_REVERSE_ROTATION;
                        cardView.CardWrapObject.transform.localScale = CHOICE_CARD_SCALE;
                    }
                }
            }));

            //ポップアップ等を待つ間にロードしたエフェクトを使用するとエフェクトのタイミングによって正しい表示にならないので
            //X秒待機後に表示させることで事前にロードしていたリソースをきちんと表示できるようにしている
            //X秒待ってもロード出来ていないエフェクトは元々使われないエフェクトなのでロードされなくても問題ない
            SequentialVfxPlayer WaitSelectVfx
                = SequentialVfxPlayer.Create(WaitVfx.Create(CHOICE_UI_TIME),
                InstantVfx.Create(() => { _actCard.SelfBattlePlayer.BattleView.ShowChoiceSelectUI(_actCard, _targetCards, skill, isEvolve); }));

            // The wait plus selection UI runs at the same time as SkillSelectHandCardsVfx. The UI
            // therefore shows 0.3 s after this stage starts, even if the arrangement takes longer.
            ParallelVfxPlayer PV = ParallelVfxPlayer.Create(WaitSelectVfx);
            SkillSelectHandCardsVfx svfx
                = new SkillSelectHandCardsVfx(_targetCards,
                    (isEvolve) ?
                        SkillSelectHandCardsVfx.Kind.ChoiceEvolution
                        :
                        SkillSelectHandCardsVfx.Kind.Choice);

            PV.Register<SkillSelectHandCardsVfx>(svfx);
            SelectVfx.Register<ParallelVfxPlayer>(PV);

            return SelectVfx;
        }

        /// <summary>
        /// The target list is passed to the player's view, and also to the enemy's view when admin
        /// watch is on, and the calls run in parallel.
        /// </summary>
        private VfxBase HideNonTargetCardAttackEffects()
        {
            ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();

            vfxPlayer.Register(
                BattleMgrBase.GetIns().BattlePlayer.BattleView.HideCardAttackEffects(_targetCards));

            if (GameMgr.GetIns().IsAdminWatch)
            {
                vfxPlayer.Register(
                    BattleMgrBase.GetIns().BattleEnemy.BattleView.HideCardAttackEffects(_targetCards));
            }

            return vfxPlayer;
        }
    }
}
