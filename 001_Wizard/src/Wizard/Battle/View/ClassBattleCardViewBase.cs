/*
 * Adapts the generic battle card view to a class character. The GameObject, the load step and the
 * active flag all come from the IClassCharacter that each subclass supplies. Hand-frame effects,
 * voice setup and voice playback do nothing. PlayerClassBattleCardView and
 * EnemyClassBattleCardView each create their own character in their constructor and pass a fixed
 * forecast icon position to the base. Both forward clip-time queries, clip-name queries and Spine
 * cleanup to that character, while only the player forwards frame in and out. ClassCharacter
 * returns a field that the subclass constructor body sets, so GameObject throws a
 * NullReferenceException if it is read before that body has run, including from the base
 * constructors.
 */
using Cute;
using UnityEngine;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.UI;

namespace Wizard.Battle.View
{
    /// <summary>
    /// ClassBattleCardViewの基底クラス
    /// プレイヤーとエネミークラスの処理を切り離すための準備クラス
    /// </summary>
    public abstract class ClassBattleCardViewBase : BattleCardView, IClassBattleCardView
    {

        /// <summary>
        /// フォーキャストアイコンの表示座標
        /// </summary>
        private Vector3 _forecastIconPosition = Vector3.zero;

        /// <summary>
        /// base(buildInfo) runs before this assignment and before the subclass creates its
        /// character.
        /// </summary>
        protected ClassBattleCardViewBase(BuildInfo buildInfo, Vector3 pos) : base(buildInfo)
        {
            this._forecastIconPosition = pos;
        }

        /// <summary>
        /// Viewが持つGameObjectへの参照を返す
        /// </summary>
        public override GameObject GameObject
        {
            // The view has no object of its own: every read goes to the character. The setter
            // ignores the value, so assignments from the base class have no effect.
            get { return ClassCharacter.GameObject; }
            protected set { }
        }

        public override bool InPlayModelActive
        {
            // The setter ignores the value, so activation has to go through GameObject.SetActive,
            // as RecoveryInPlay does.
            get { return GameObject.activeSelf; }
            set { }
        }

        public override Vector3 ForecastIconPosition
        {
            // This is the fixed position handed in by the subclass: (0, 2, 0) for the player and
            // (0, -1.8, 0) for the enemy.
            get { return _forecastIconPosition; }
        }
        /// <summary>
        /// ForecastIconのScale
        /// </summary>
        public override Vector3 ForecastIconScale
        {
            // Shrinks x and y to 0.04 and leaves z at 1; a new Vector3 is returned on every read.
            get { return new Vector3(0.04f, 0.04f, 1f); }
        }

        /// <summary>
        /// 初期化処理。Resourcesからモデルをロードしにいく
        /// </summary>
        public override Vfx.VfxBase LoadResource()
        {
            // Loading is left entirely to the character's own load vfx.
            return ClassCharacter.CreateLoadResouceVfx();
        }

        /// <summary>
        /// リソースの解放処理。クラスキャラクターでは何もしない
        /// </summary>
        public override Vfx.VfxBase UnloadResource()
        {
            // Returns the shared null vfx, so recovery or teardown paths that expect a vfx still
            // get one.
            return Vfx.NullVfx.GetInstance();
        }

        public override void ShowInHandFrameEffect(bool enable)
        {
            // 何もない
        }

        public override void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type)
        {
            // 何もない
        }

        /// <summary>
        /// ボイスのView側の初期化処理
        /// </summary>
        protected override void SetupVoiceObject()
        {
            // do nothing
        }

        public override void SetVoiceFileCueName(string cueName)
        {
            // do nothing
        }

        public override void PlayVoice(string voiceName)
        {
            // do nothing
        }

        public override Vfx.VfxBase RecoveryInPlay()
        {
            // Sequential order matters: the character resources load first, and only then is the
            // object reactivated.
            return Vfx.SequentialVfxPlayer.Create(
                this.LoadResource(),
                Vfx.InstantVfx.Create(() => this.GameObject.SetActive(true))
            );
        }

        #region クラスアイテム固有の処理

        /// <summary>
        /// Spineオブジェクトを削除する処理
        /// </summary>
        public abstract void ClearSpineObject();

        /// <summary>
        /// クラスアイテム固有の実装 クラスキャラクターのインスタンスを返す
        /// </summary>
        public abstract IClassCharacter ClassCharacter { get; }

        /// <summary>
        /// FrameOutを開始する
        /// </summary>
        public abstract void StartOutFrame();

        /// <summary>
        /// FrameInを開始する
        /// </summary>
        public abstract void StartIntoFrame();

        /// <summary>
        /// 現在のクリップ再生時間を取得
        /// </summary>
        public abstract float GetCurrentClipTime();

        /// <summary>
        /// 再生中のクリップが指定したクリップ名かを調べる
        /// </summary>
        /// <param name="motionType">MotionType</param>
        /// <returns>クリップ名の一致判定結果</returns>
        public abstract bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType);

        #endregion
    }

    /// <summary>
    /// プレイヤーのクラスキャラクターを所持するBattleCardView
    /// </summary>
    public class PlayerClassBattleCardView : ClassBattleCardViewBase
    {
        /// <summary>
        /// プレイヤー側のフォーキャストアイコンの表示座標
        /// </summary>
        private readonly static Vector3 PLAYER_FORECASTICON_POS = new Vector3(0, 2, 0);

        /// <summary>
        /// PlayerClassCharacterの分身
        /// </summary>
        private readonly PlayerClassCharacter m_classCharacter;

        /// <summary>
        /// クラスボードを作る
        /// </summary>
        public PlayerClassBattleCardView(BuildInfo buildInfo) : base(buildInfo, PLAYER_FORECASTICON_POS)
        {
            // A new character is made for each view and kept for the view's whole life, because
            // the field is readonly.
            m_classCharacter = new PlayerClassCharacter();
        }

        /// <summary>
        /// クラスアイテムキャラクター
        /// </summary>
        public override IClassCharacter ClassCharacter { get { return m_classCharacter; } }

        /// <summary>
        /// プレイヤー側の基準Y座標
        /// </summary>
        public override float OriginalRootYPosition { get { return Global.CLASS_BATTLE_POSITION_PLAYER.y; } }

        /// <summary>
        /// FrameOutを開始する
        /// </summary>
        public override void StartOutFrame()
        {
            // Forwarded to the character; the enemy version of this method is empty.
            m_classCharacter.OutFrame();
        }

        /// <summary>
        /// NormalFrameを開始する(フレイム表示)
        /// </summary>
        public override void StartIntoFrame()
        {
            // Forwarded to the character, paired with StartOutFrame.
            m_classCharacter.IntoFrame();
        }

        /// <summary>
        /// 現在のクリップ再生時間を取得
        /// </summary>
        public override float GetCurrentClipTime()
        {
            // Forwarded to the character.
            return m_classCharacter.GetCurrentClipTime();
        }

        /// <summary>
        /// 再生中のクリップが指定したクリップ名かを調べる
        /// </summary>
        /// <param name="motionType">MotionType</param>
        /// <returns>クリップ名の一致判定結果</returns>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            // Forwarded to the character.
            return m_classCharacter.GetCurrentClipIsName(motionType);
        }

        /// <summary>
        /// Spineオブジェクトを削除する処理
        /// </summary>
        public override void ClearSpineObject()
        {
            // Forwarded to the character.
            m_classCharacter.ClearSpineObject();
        }
    }

    /// <summary>
    /// エネミーのクラスキャラクターを所持するBattleCardView
    /// </summary>
    public class EnemyClassBattleCardView : ClassBattleCardViewBase
    {
        /// <summary>
        /// エネミー側のフォーキャストアイコンの表示座標
        /// </summary>
        private readonly static Vector3 ENEMY_FORECASTICON_POS = new Vector3(0, -1.8f, 0);

        /// <summary>
        /// EnemyClassCharacterの分身
        /// </summary>
        private readonly EnemyClassCharacter m_classCharacter;

        /// <summary>
        /// クラスボードを作る
        /// </summary>
        public EnemyClassBattleCardView(BuildInfo buildInfo) : base(buildInfo, ENEMY_FORECASTICON_POS)
        {
            // The enemy view creates its own EnemyClassCharacter and passes the lower forecast
            // icon position to the base.
            m_classCharacter = new EnemyClassCharacter();
        }

        /// <summary>
        /// クラスアイテムキャラクター
        /// </summary>
        public override IClassCharacter ClassCharacter { get { return m_classCharacter; } }

        /// <summary>
        /// エネミー側の基準Y座標
        /// </summary>
        public override float OriginalRootYPosition { get { return Global.CLASS_BATTLE_POSITION_ENEMY.y; } }

        /// <summary>
        /// FrameOutを開始する
        /// </summary>
        public override void StartOutFrame()
        {
            //エネミーはフレームなしの予定なので処理なし
        }

        /// <summary>
        /// NormalFrameを開始する(フレイム表示)
        /// </summary>
        public override void StartIntoFrame()
        {
            //エネミーはフレームなしの予定なので処理なし
        }

        /// <summary>
        /// 現在のクリップ再生時間を取得
        /// </summary>
        public override float GetCurrentClipTime()
        {
            // Forwarded to the enemy character.
            return m_classCharacter.GetCurrentClipTime();
        }

        /// <summary>
        /// 再生中のクリップが指定したクリップ名かを調べる
        /// </summary>
        /// <param name="motionType">MotionType</param>
        /// <returns>クリップ名の一致判定結果</returns>
        public override bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType)
        {
            // Forwarded to the enemy character.
            return m_classCharacter.GetCurrentClipIsName(motionType);
        }

        /// <summary>
        /// Spineオブジェクトを削除する処理
        /// </summary>
        public override void ClearSpineObject()
        {
            // Forwarded to the enemy character.
            m_classCharacter.ClearSpineObject();
        }
    }
}
