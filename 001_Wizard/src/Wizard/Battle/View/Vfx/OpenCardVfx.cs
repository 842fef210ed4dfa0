/*
 * Base for revealing a card drawn from a deck. Subclasses call Init first, then register steps
 * built from PrepareMoveCard, MoveCard or MoveCardCenter and PlayCardOpenEffect. These read the
 * stored fields when they play. PrepareMoveCard places the card at a holder. MoveCard flies it to
 * _position in world space and plays the open effect, while MoveCardCenter moves it in local space
 * with no effect. The sound helpers play the draw and open SE.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class OpenCardVfx : SequentialVfxPlayer
    {
        /// <summary>カード移動時間</summary>
        public const float CARD_MOVE_TIME = 0.4f;

        /// <summary>カード回転時間</summary>
        protected const float CARD_TURN_TIME = 0.39f;

        /// <summary>カードトランスフォームの基準位置</summary>
        protected  static readonly Vector3 CARD_TRANSFORM_POSITION = new Vector3(0f, -50f, -300f);

        /// <summary>バトルマネージャ</summary>
        protected BattleMgrBase _battleManager;

        /// <summary>ビューモデル</summary>
        protected IBattleCardView _cardView;

        /// <summary>カードの配置先</summary>
        protected Vector3 _position;

        /// <summary>レジェンドフラグ</summary>
        protected bool _isLegend;

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Init(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            // Init hides the card through VfxMgr.RegisterImmediateVfx rather than through this
            // sequence, so the hide does not wait for the earlier steps in this sequence.
            // PrepareMoveCard switches the card back on when it plays.
            this._battleManager = BattleMgrBase.GetIns();
            this._cardView = cardView;
            this._position = pos;
            this._isLegend = isLegend;

            // カードを生成した時VFXとは別でカード生成時に非表示設定にする
            _battleManager.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() =>
            {
                _cardView.GameObject.SetActive(false);
            }));
        }

        /// <summary>
        /// カードを移動準備
        /// </summary>
        protected virtual VfxBase PrepareMoveCard(GameObject cardHolder)
        {
            return InstantVfx.Create(() =>
            {
                // 現在実行中のアニメーションは全て中止
                iTween.Stop(this._cardView.GameObject);

                // 基本設定
                this._cardView.CardWrapObject.transform.localPosition = Vector3.zero;
                this._cardView.CardWrapObject.transform.localEulerAngles = Vector3.zero;
                this._cardView.GameObject.SetActive(false);
                this._cardView.HideHandCardInfo();

                // カード準備
                this._cardView.GameObject.transform.parent = _battleManager.Battle3DContainer.transform;
                this._cardView.GameObject.transform.position = cardHolder.transform.position;
                this._cardView.GameObject.transform.localEulerAngles = new Vector3(0f, 180f, -80f);
                this._cardView.GameObject.SetActive(true);
                this._cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);

                this._cardView.CardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
                this._cardView.CardTemplate.SkillIconTemp.gameObject.SetActive(false);

                // Unit cards show the normal attack and life labels, and hide the evolved field
                // mesh and the parents of AtkLabelTemp and LifeLabelTemp. Other cards leave these
                // objects as they were.
                if (this._cardView.CardInfo.IsUnit)
                {
                    this._cardView.CardTemplate.NormalAtkLabelTemp.gameObject.SetActive(true);
                    this._cardView.CardTemplate.NormalLifeLabelTemp.gameObject.SetActive(true);
                    this._cardView.CardTemplate.FieldEvolMeshTemp.gameObject.SetActive(false);
                    this._cardView.CardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false);
                    this._cardView.CardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false);
                }
            });
        }

        /// <summary>
        /// その場でカードを生成してオリジナルの位置まで持ってくるVfx
        /// </summary>
        protected VfxBase MoveCard()
        {
            // During recovery, or while the player's hand is hidden, no move and no open effect
            // are produced.
            if (BattleMgrBase.GetIns().IsRecovery || !BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HandControl.IsVisibleHand())
            {
                return NullVfx.GetInstance();
            }

            var sequence = SequentialVfxPlayer.Create();

            // 手札の移動とカードの反転
            sequence.Register(InstantVfx.Create(() =>
            {
                cardDrawSound();
                // カードの移動
                iTween.MoveTo(this._cardView.GameObject, iTween.Hash(
                    "position", this._position,
                    "time", OpenCardVfx.CARD_MOVE_TIME,
                    "islocal", false,
                    "easetype", iTween.EaseType.easeOutCirc
                ));

                // カードの反転
                this._cardView.GameObject.transform.localEulerAngles = new Vector3(0f, -2, 0.0f);

                iTween.RotateFrom(this._cardView.GameObject, iTween.Hash(
                    "x", 0.0f,
                    "y", 176.0f,
                    "z", -80.0f,
                    "time", OpenCardVfx.CARD_TURN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
                cardOpenSound();
                iTween.ScaleTo(this._cardView.GameObject, iTween.Hash(
                    "x", 1f,
                    "y", 1f,
                    "z", 1f,
                    "time", OpenCardVfx.CARD_TURN_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
            }));
            // The full move time passes before the open effect, so the effect appears where the
            // card stops.
            sequence.Register(WaitVfx.Create(OpenCardVfx.CARD_MOVE_TIME));

            sequence.Register(InstantVfx.Create(() =>
            {
                // カードオープンの演出
                PlayCardOpenEffect();               
            }));

            return sequence;
        }

        /// <summary>
        /// The draw SE is its own first step. The parallel group then starts move, turn and scale
        /// together, and its 0.4 s wait gives the group its length. Here the rotation ends at zero,
        /// uses the whole 0.4 s and moves in local space. No open effect is played, so callers add
        /// one.
        /// </summary>
        protected VfxBase MoveCardCenter()
        {
            var sequence = SequentialVfxPlayer.Create();
            var parallelPlayer = ParallelVfxPlayer.Create();

            sequence.Register(InstantVfx.Create(() =>
            {
                cardDrawSound();
            }));
            parallelPlayer.Register(InstantVfx.Create(() =>
            {
                // カードの移動
                iTween.MoveTo(this._cardView.GameObject, iTween.Hash(
                    "position", this._position,
                    "time", OpenCardVfx.CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutCirc
                ));
            }));
            parallelPlayer.Register(InstantVfx.Create(() =>
            {
                // カードの反転
                this._cardView.GameObject.transform.localEulerAngles = Vector3.zero;

                iTween.RotateFrom(this._cardView.GameObject, iTween.Hash(
                    "x", 0.0f,
                    "y", 176.0f,
                    "z", -80.0f,
                    "time", OpenCardVfx.CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutQuad
                ));
                cardOpenSound();
            }));
            parallelPlayer.Register(InstantVfx.Create(() =>
            {
                iTween.ScaleTo(this._cardView.GameObject, iTween.Hash(
                    "x", 1f,
                    "y", 1f,
                    "z", 1f,
                    "time", OpenCardVfx.CARD_MOVE_TIME,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
            }));
            parallelPlayer.Register(WaitVfx.Create(OpenCardVfx.CARD_MOVE_TIME));
            sequence.Register(parallelPlayer);

            return sequence;
        }

        /// <summary>
        /// カードオープンの演出
        /// </summary>
        protected virtual void PlayCardOpenEffect()
        {
            // The base plays only the rare effect, only for legendary cards, rotated to match the
            // card when Start returns an object; other cards get nothing. OpenDrawSkillVfx
            // overrides this.
            if (this._isLegend)
            {
                // カードがレジェンドならレジェンド演出を表示　追加する場合はここ
                var effect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_RARE_1, this._cardView.Transform.position);
                if (effect != null)
                {
                    effect.GetGameObjIns().transform.rotation = this._cardView.Transform.rotation;
                }
            }
        }

        /// <summary>
        /// カードオープン用のSEを鳴らす(レジェンドカード)
        /// </summary>
        protected void cardOpenSoundLg()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN_LG);
        }

        /// <summary>
        /// カードオープン用のSEを鳴らす
        /// </summary>
        protected void cardOpenSound()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW_CARD_OPEN);
        }

        /// <summary>
        /// カードドロー用のSEを鳴らす
        /// </summary>
        protected void cardDrawSound()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW);
        }
    }
}
