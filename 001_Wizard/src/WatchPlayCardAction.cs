/*
 * Replays received card-play operations for a spectator by queuing visual effects on the battle's
 * VFX manager. PlayMove and PlayActionMove use isPlayer, IsAdmin and IsAdminWatch to choose
 * between the inherited PlayHandCardReflection handling, a custom effect sequence, or doing
 * nothing. SendEcho is emptied, so a replay sends nothing back. The select-start methods find the
 * acting card by its index and register a SequentialVfxPlayer holding hiding, setup and
 * select-start effects. CreateAfterSelectVfx plays the card using the stored _selectedCards and
 * the given choice ids.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;
using static NetworkBattleDefine;

/// <summary>
/// カードプレイアクション観戦版
/// </summary>
public class WatchPlayCardAction : PlayHandCardReflection
{

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="battleMgr"></param>
    /// <param name="operateMgr"></param>
    /// <param name="networkBattleData"></param>
    public WatchPlayCardAction(BattleMgrBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData)
        : base(battleMgr, operateMgr, networkBattleData)
    {
    }

    /// <summary>
    /// 自分 or 観戦者(管理者)がプレイ中には、プレイ処理を行わない
    /// </summary>
    protected override void PlayMove(BattleCardBase playedCard, bool isPlayer = false, List<int> choiceId = null, bool isChoice = false)
    {
        // Only choice plays that carry ids are filtered here; a plain play, or a choice with null
        // ids, falls through to the checks below.
        if (isChoice && (choiceId != null))
        {
            // 再生前のデータは、プレイヤーまたは管理者のチョイス選択情報が混在した状態で格納されている
            // プレイヤー情報の場合は無視
            if (isPlayer)
            {
                return;
            }

            // 管理者としてチョイス選択情報を再生する場合は無視
            if (GameMgr.GetIns().IsAdmin)
            {
                return;
            }
        }

        // 管理者観戦でもプレイヤーでもない場合は通常のプレイ処理
        if (!GameMgr.GetIns().IsAdminWatch && !isPlayer)
        {
            // With IsAdminWatch false and isPlayer false, the inherited handling is used, and the
            // return keeps the custom sequence below from also being queued.
            base.PlayMove(playedCard, isPlayer, choiceId, isChoice);
            return;
        }

        // Reached when IsAdminWatch or isPlayer is true; the steps run in the order registered:
        // optional hiding, card setup, then the play itself.
        var playMove = SequentialVfxPlayer.Create();
        // A nonzero mutationAfterCardId in the latest received data adds a first step that hides
        // the hand-card info and the can-play effect; zero skips that step.
        if (_networkBattleData.GetReceiveData().mutationAfterCardId != 0)
        {
            playMove.Register(InstantVfx.Create(() =>
            {
                playedCard.BattleCardView.HideHandCardInfo();
                playedCard.BattleCardView.HideCanPlayEffect();
            }));
        }
        playMove.Register(_operateMgr.InitSetCard(playedCard, isPlayer));
        playMove.Register(_operateMgr.PlayCard(playedCard, isPlayer, choiceId: choiceId));
        // None of these steps plays until the sequence is registered with the VFX manager.
        _battleMgr.VfxMgr.RegisterSequentialVfx(playMove);
    }

    /// <summary>
    /// 自分 or 観戦者(管理者)がプレイ中には、プレイ処理を行わない
    /// </summary>
    protected override void PlayActionMove(BattleCardBase receivedCard, List<BattleCardBase> targetCards, bool isPlayer = false, List<int> choiceId = null)
    {
        // 管理者以外の相手側のみプレイ処理を行う
        if (!isPlayer && !GameMgr.GetIns().IsAdmin)
        {
            // For the player's side, or whenever the viewer is an admin, no action effect is
            // queued.
            base.PlayActionMove(receivedCard, targetCards, isPlayer, choiceId);
        }
    }

    /// <summary>
    /// 観戦中の再演時はエコー送信を行わない
    /// </summary>
    protected override void SendEcho(BattleCardBase receivedCard, PlayActionType actionType)
    {
    }

    /// <summary>
    /// 受け取った選択対象選択開始処理
    /// </summary>
    /// <param name="actingCardIndex">アクト対象カードインデックス</param>
    /// <param name="isPlayer">プレイヤーフラグ</param> 
    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        var playMove = SequentialVfxPlayer.Create();
        // The index is resolved against the player or the enemy, depending on isPlayer.
        var playedCard = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);

        var accelerateSkill = playedCard.GetAccelerateOrCrystallizeTransformSkill();
        // A card with an accelerate or crystallize transform skill is flagged for InitSetCard's
        // last argument, and the skill itself is passed to CreateStartSelectVfx; null means the
        // card has neither.
        var isAccelerateCard = accelerateSkill != null;

        playMove.Register(InstantVfx.Create(() =>
        {
            playedCard.BattleCardView.HideHandCardInfo();
            // In admin watch, the opponent's hand playability display is refreshed when the
            // opponent starts a selection.
            if (!isPlayer && GameMgr.GetIns().IsAdminWatch)
            {
                _battleMgr.BattleEnemy.UpdateHandCardsPlayability(true);
            }
        }));
        playMove.Register(_operateMgr.InitSetCard(playedCard, isPlayer, true, false, false, isAccelerateCard));
        playMove.Register(CreateStartSelectVfx(playedCard, false, false, accelerateSkill));
        _battleMgr.VfxMgr.RegisterSequentialVfx(playMove);
    }

    /// <summary>
    /// 受け取ったチョイスカードを選択開始処理
    /// </summary>
    /// <param name="actingCardIndex"></param>
    /// <param name="isPlayer"></param>
    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        //演出の処理状態管理するようにする
        var playMove = SequentialVfxPlayer.Create();
        var card = NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(isPlayer), actingCardIndex);
        var skills = GetSelectSkills(card);
        // Only the first select skill is used; if there is none, FirstOrDefault passes the default
        // value on to CreateStartChoiceSelectVfx.
        var skill = skills.FirstOrDefault();

        playMove.Register(CreateStartChoiceSelectVfx(card, skill));
        _battleMgr.VfxMgr.RegisterSequentialVfx(playMove);
    }

    /// <summary>
    /// カードプレイ後演出生成
    /// </summary>
    /// <param name="actingCard">行動カード</param>
    /// <param name="selectedChoiceCardIds">カードプレイ時にサーバーから受け取った各選択肢毎の選択カードデータ</param>
    /// <param name="isPlayer">プレイヤーフラグ</param>
    /// <returns>カードプレイ後演出</returns>
    protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer)
    {
        // The targets come from the _selectedCards field, so the cards played are whatever the
        // earlier selection stored there.
        return _operateMgr.PlayCard(actingCard, isPlayer, selectedCards: _selectedCards, choiceId: selectedChoiceCardIds);
    }
}
