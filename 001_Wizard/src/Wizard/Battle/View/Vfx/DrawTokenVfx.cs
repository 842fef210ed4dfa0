/*
 * Plays drawn tokens appearing at the deck, spreading out and moving into the hand. The
 * constructor stacks the token views behind each other and runs the spawn effect. It then flips
 * the last token into view and registers the spread-out and MoveToHand steps in that order. The
 * static CreateAddTokensToHandVfx builds a separate reveal sequence for tokens that reached the
 * hand, and that sequence runs in parallel with a given destroy Vfx.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class DrawTokenVfx : SpreadOutVfx
    {
        /// <summary>
        /// This single value is used both as the hand re-layout duration and as the wait after it,
        /// so the two stay in step.
        /// </summary>
        private const float HAND_REARRANGE_TIME = 0.3f;

        public DrawTokenVfx(List<BattleCardBase> drawList, VfxBase spawnEffectVfx, BattlePlayerBase selfBattlePlayer, VfxBase skillOrDestroyVfx, bool isVisible)
        {
            // In recovery the constructor registers nothing.
            if (selfBattlePlayer.BattleMgr.IsRecovery)
            {
                return;
            }
            // Last() throws on an empty list, so drawList must hold at least one token outside
            // recovery.
            var lastToken = drawList.Last();

            var spawnTokenVfx = SequentialVfxPlayer.Create();
            _isVisible = isVisible;

            // トークンを数だけデッキにヌルッと出す
            spawnTokenVfx.Register(InstantVfx.Create(() =>
            {
                var maxIndex = drawList.Count - 1;
                for (var i = maxIndex; i >= 0; i--)
                {
                    var currentToken = drawList[i];
                    // With three tokens, maxIndex is 2, so index 2 sits at z -330, index 1 at -325
                    // and index 0 at -320. The last token is therefore in front and each earlier
                    // one is 5 further back.
                    currentToken.BattleCardView.GameObject.transform.localPosition = new Vector3(0, -50f, -330f + ((maxIndex - i) * 5f));
                    currentToken.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(-10f, GetRotationY, 1.5f);
                }
            }));
            spawnTokenVfx.Register(spawnEffectVfx);

            // 最後のトークンを表示して回転させる
            spawnTokenVfx.Register(InstantVfx.Create(() =>
            {
                // Only the last token is turned to y -180 and activated. It is then rotated over
                // 0.2 s to the stacked pose, and the 0.2 s wait below lets that tween finish.
                lastToken.BattleCardView.GameObject.transform.localRotation = Quaternion.Euler(10f, -180f, 1.5f);
                lastToken.BattleCardView.GameObject.SetActive(true);

                iTween.RotateTo(lastToken.BattleCardView.GameObject, iTween.Hash(
                    "x", -10f,
                    "y", GetRotationY,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo)
                );
            }));
            spawnTokenVfx.Register(WaitVfx.Create(0.2f));

            // The spawn sequence, the spread-out and the move to hand are registered in that
            // order.
            Register(spawnTokenVfx);

            // トークンを広げて待機
            Register(CreateSpreadOutVfx(drawList));

            // トークンを手札に移動
            Register(selfBattlePlayer.MoveToHand(drawList));
        }

        /// <summary>
        /// Gives -180 when _isVisible is true and 0 otherwise.
        /// </summary>
        protected float GetRotationYLastToken => _isVisible ? -180 : 0;

        /// <summary>
        /// トークンを手札に加える演出
        /// </summary>
        public static VfxBase CreateAddTokensToHandVfx(List<BattleCardBase> drawList, BattlePlayerBase selfBattlePlayer, VfxBase destroyVfx)
        {
            var vfx = SequentialVfxPlayer.Create();
            var revealVfx = SequentialVfxPlayer.Create();
            var selfRevealVfx = ParallelVfxPlayer.Create();
            var tokensAddedToHand = new List<BattleCardBase>();
            for (var i = 0; i < drawList.Count; i++)
            {
                var card = drawList[i];
                // Tokens that did not end up in hand are skipped in both the reveal and the later
                // effect step.
                if (!card.IsInHand)
                {
                    continue;
                }

                tokensAddedToHand.Add(card);
                // card is declared inside the loop body, so each closure captures its own token.
                revealVfx.Register(InstantVfx.Create(() =>
                {
                    selfBattlePlayer.BattleView.HandControl.AttachCardView(card.BattleCardView);
                }));
                // These info displays are collected in one parallel player, so all tokens show
                // their info together at the end of the reveal.
                selfRevealVfx.Register(card.BattleCardView.ShowHandCardInfo(false));
            }
            revealVfx.Register(InstantVfx.Create(() =>
            {
                // The views are attached one by one first; this step then adds them all to the
                // hand layout at once.
                selfBattlePlayer.BattleView.HandView.AddCardsToView(tokensAddedToHand.ConvertToViewList(), HAND_REARRANGE_TIME);
            }));
            revealVfx.Register(WaitVfx.Create(HAND_REARRANGE_TIME));
            // The shuffle runs only after the re-layout wait.
            revealVfx.Register(selfBattlePlayer.BattleView.HandView.ShuffleHand());
            revealVfx.Register(selfRevealVfx);

            // ここから先は手札に加わったトークンのみ処理する
            var skillApplied = ParallelVfxPlayer.Create();
            skillApplied.Register(InstantVfx.Create(() =>
            {
                foreach (var tokenCard in tokensAddedToHand)
                {
                    // The draw flag is cleared for each token added to the hand before the
                    // side-specific handling below.
                    tokenCard.SetOnDraw(false);

                    // ドローエフェクト再生
                    if (tokenCard.IsPlayer)
                    {
                        // The draw effect is spawned only for player tokens outside recovery, and
                        // it takes the card's current rotation.
                        if (!BattleMgrBase.GetIns().IsRecovery) 
                        {
                            var spawnedCardEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_DRAW_2, tokenCard.BattleCardView.Transform.position).GetGameObjIns();
                            spawnedCardEffect.transform.rotation = tokenCard.BattleCardView.Transform.rotation;
                        }
                    }
                    else
                    {
                        // 敵の場合は表になるまで隠す
                        if (GameMgr.GetIns().IsWatchBattle) continue;

                        // For an enemy token, outside watch mode, the LOD group, name and cost are
                        // hidden, and the attack and life labels are also hidden for units, until
                        // the card is face up.
                        var cardTemplate = tokenCard.BattleCardView.GameObject.GetComponent<CardTemplate>();
                        if (tokenCard.BattleCardView.CardInfo.IsUnit)
                        {
                            cardTemplate.NormalAtkLabelTemp.enabled = false;
                            cardTemplate.NormalLifeLabelTemp.enabled = false;
                        }
                        cardTemplate.CardNormalLodGroup.enabled = false;
                        cardTemplate.NormalNameLabelTemp.enabled = false;
                        tokenCard.BattleCardView.SetCostLabelEnable(false);
                    }
                }
            }));
            // Because this is appended to revealVfx, it runs after the hand re-layout and the info
            // reveal.
            revealVfx.Register(skillApplied);

            var revealConsequentialVfx = ParallelVfxPlayer.Create();
            revealConsequentialVfx.Register(revealVfx);
            // destroyVfx runs alongside the whole reveal sequence, not after it.
            revealConsequentialVfx.Register(destroyVfx);

            vfx.Register(revealConsequentialVfx);

            return vfx;
        }
    }
}
