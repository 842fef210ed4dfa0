/*
 * Builds the vfx for a class character card. Damage is a sequence of a damage vfx, a health
 * refresh and a panel shake. Its start event plays a random damage voice from the player or enemy
 * emotion data, along with a damage motion and face. Healing runs the health refresh and heal vfx
 * in parallel. Reflection and protection effects act on a "Class" child object that is found
 * lazily. Destroy and retire both stop skill effects, remove the class card from play and run
 * DestroyClassVfx, differing only in the retire flag. The player and enemy subclasses differ only
 * in the isPlayer flag they pass to the base.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.Resource;
using Wizard.Battle.View;
using Wizard.UI;
using EmotionType = ClassCharaPrm.EmotionType;

namespace Wizard.Battle.View.Vfx
{

    /// <summary>
    /// クラスキャラクター用のCardVfxCreatorの基底クラス
    /// </summary>
    public abstract class ClassCardVfxCreatorBase : CardVfxCreatorBase
    {
        protected readonly ClassBattleCardViewBase _classBattleCardView;
        protected readonly BattlePlayerViewBase _battleView;

        protected ClassCardVfxCreatorBase(bool isPlayer, ClassBattleCardViewBase battleCardView, BattlePlayerViewBase battleView, IBattleResourceMgr resourceMgr)
            : base(isPlayer, battleCardView, resourceMgr)
        {
            this._classBattleCardView = battleCardView;
            this._battleView = battleView;
        }

        /// <summary>
        /// Looked up with GetComponent on every access rather than cached.
        /// </summary>
        private IStatusPanelControl StatusPanelControl { get { return this._battleView.StatusParentPanel.GetComponent<IStatusPanelControl>(); } }

        // 反射・守護演出で使用
        private GameObject m_LeaderFrameMesh;

        // リーダーフレームのオブジェクト名
        private const string m_LeaderFrameMeshName = "Class";

        private GameObject LeaderFrameMesh
        {
            get
            {
                // Stays null while CardWrapObject is null, and retries on the next read. Once
                // found, it is cached. CardWrapObject must have a child named "Class", because a
                // failed Find returns null and .gameObject would then throw.
                if (null == this.m_LeaderFrameMesh && null != this._classBattleCardView.CardWrapObject)
                {
                    this.m_LeaderFrameMesh = this._classBattleCardView.CardWrapObject.transform.Find(m_LeaderFrameMeshName).gameObject;
                }

                return this.m_LeaderFrameMesh;
            }
        }

        public override VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            // The voice event is attached before the vfx goes into the sequence, so it is in place
            // before the animation starts.
            DamageVfx vfx = this.CreateDamageVfx(damage, isReflectedDamage);
            // 被ダメージはエネミーもプレイヤーもにボイスを再生する
            this.SetupDamageVfxEvent(vfx);

            // Order: the damage animation, then the health refresh, then the shake, which does
            // nothing unless a subclass overrides it.
            return SequentialVfxPlayer.Create(
                vfx,
                new RefreshHealthVfx(this._classBattleCardView, currentHealth, maxHealth, baseHealth),
                this.CreateCharacterPanelShake()
                );
        }

        public override VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
        {
            // The health bar and the heal effect run together.
            return ParallelVfxPlayer.Create(
                new RefreshHealthVfx(this._classBattleCardView, currentHealth, maxHealth, baseHealth),
                new HealingVfx(this._classBattleCardView, healAmount)
                );
        }

        public virtual VfxBase CreateCharacterPanelShake()
        {
            // Default is no shake; subclasses can override.
            return Vfx.NullVfx.GetInstance();
        }

        /// <summary>
        /// プレイヤー切断エフェクト生成
        /// </summary>
        /// <param name="battlePlayerBase">破壊する側のプレイヤー</param>
        public virtual VfxBase CreateRetire(BattlePlayerBase battlePlayerBase)
        {
            // Retire passes true for the retire flag to DestroyClassVfx.
            return this.DestroyClassAndClearAllEffectsVfx(battlePlayerBase, true);
        }

        public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            // The death types are not used; the only difference from retire is the false flag.
            return this.DestroyClassAndClearAllEffectsVfx(battlePlayerBase, false);
        }

        public override VfxBase CreateReflectionStart()
        {
            // LeaderFrameMesh can still be null here if CardWrapObject does not exist yet.
            return new StartReflectionVfx(this.LeaderFrameMesh);
        }

        public override VfxBase CreateReflectionStop()
        {
            return new StopReflectionVfx(this.LeaderFrameMesh);
        }

        public override VfxBase CreateProtectionStart(ProtectionColorType type)
        {
            return new ProtectionClassStartVfx(this.LeaderFrameMesh, type);
        }

        public override VfxBase CreateProtectionStop()
        {
            return new ProtectionClassStopVfx(this.LeaderFrameMesh);
        }
        /// <summary>
        /// Virtual so a subclass can replace or extend the voice and motion reaction.
        /// </summary>
        protected virtual void SetupDamageVfxEvent(DamageVfx vfx)
        {
            // Runs each time the damage animation starts, with the damage value the event
            // supplies.
            vfx.OnStartAnimation += (damage) =>
            {
                IClassCharacter classCharacter = this._classBattleCardView.ClassCharacter;
                DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
                string voiceName = string.Empty;
                // The table getter is chosen once from CardInfo.IsPlayer, but the Func is called
                // again for every lookup below.
                Func<System.Collections.Generic.Dictionary<EmotionType, Emotion>> DIC_EmotionData =
                   this._classBattleCardView.CardInfo.IsPlayer ? new Func<System.Collections.Generic.Dictionary<EmotionType, Emotion>>(dataMgr.GetPlayerEmotionData) : new Func<System.Collections.Generic.Dictionary<EmotionType, Emotion>>(dataMgr.GetEnemyEmotionData);
                // The threshold is 7: for example, 7 damage picks one of the two large variants,
                // while 6 picks one of the three small variants.
                if (damage >= 7)
                {
                    // Next(2) returns 0 or 1, so both cases are reachable.
                    int rand = _random.Next(2);//MEMO:ランダムを外す時はここを書き換えてください
                    switch (rand)
                    {
                        case 0:
                            // The dictionary indexer throws KeyNotFoundException if the emotion
                            // entry is missing.
                            voiceName = DIC_EmotionData()[EmotionType.DAMAGE_L_1].voice_id;
                            break;
                        case 1:
                            voiceName = (voiceName = DIC_EmotionData()[EmotionType.DAMAGE_L_2].voice_id);
                            break;
                    }
                    // Falls back to the first large variant when the chosen one has no voice id;
                    // if that one is also empty, voiceName stays empty.
                    if (string.IsNullOrEmpty(voiceName))
                    {//取れなかったら
                        voiceName = DIC_EmotionData()[EmotionType.DAMAGE_L_1].voice_id;
                    }
                }
                else
                {
                    // Next(3) returns 0, 1 or 2, matching the three small variants.
                    int rand = _random.Next(3);
                    switch (rand)
                    {
                        case 0:
                            voiceName = DIC_EmotionData()[EmotionType.DAMAGE_S_1].voice_id;
                            break;
                        case 1:
                            voiceName = DIC_EmotionData()[EmotionType.DAMAGE_S_2].voice_id;
                            break;
                        case 2:
                            voiceName = DIC_EmotionData()[EmotionType.DAMAGE_S_3].voice_id;
                            break;
                    }
                    // Falls back to the first small variant when the chosen one has no voice id.
                    if (string.IsNullOrEmpty(voiceName))
                    {
                        voiceName = DIC_EmotionData()[EmotionType.DAMAGE_S_1].voice_id;
                    }
                }
                //ダメージ音再生とモーション再生
                ImmediateVfxMgr.GetInstance().Register(
                    SequentialVfxPlayer.Create(
                        classCharacter.CreateLoadVoiceResource(voiceName),
                        InstantVfx.Create(() => {
                            classCharacter.PlayMotion(ClassCharaPrm.MotionType.damage);
                            classCharacter.ChangeFace(ClassCharaPrm.FaceType.skin_02);
                        }),
                        classCharacter.PlayVoice(voiceName, false)
                        )
                );
            };
        }
        #region private
        /// <summary>
        /// These maximum values are not referenced; the Next calls above pass 2 and 3 directly.
        /// </summary>
        private const int _maxRandValueS = 3;
        private const int _maxRandValueL = 2;

        /// <summary>
        /// Each creator has its own Random instance.
        /// </summary>
        private readonly System.Random _random = new System.Random();


        /// <summary>
        /// クラスアイテム削除とエフェクトをスタックしているものをすべてRemo―ブする
        /// </summary>
        /// <param name="battlePlayerBase">破壊元のプレイヤー</param>
        /// <param name="isRetire">切断されたらtrue</param>
        /// <returns></returns>
        private VfxBase DestroyClassAndClearAllEffectsVfx(BattlePlayerBase battlePlayerBase, bool isRetire)
        {
            BattleCardBase classCard = battlePlayerBase.Class;
            // Order matters: skill effects stop, then the class card leaves play, then the destroy
            // vfx runs with the retire flag.
            return SequentialVfxPlayer.Create(

                        classCard.SkillApplyInformation.AllSkillEffectStop(false), //戦場を削除する前に、戦場スキルの効果部分を削除する
                        classCard.RemoveFromInPlay(),

                        new DestroyClassVfx(this._classBattleCardView, battlePlayerBase, this.m_resourceMgr, isRetire)
                    );
        }

        #endregion
    }

    /// <summary>
    /// プレイヤーのCardVfxCreatorBase
    /// </summary>
    public class PlayerClassCardVfxCreator : ClassCardVfxCreatorBase
    {
        /// <summary>
        /// Passes true for isPlayer to the base.
        /// </summary>
        public PlayerClassCardVfxCreator(ClassBattleCardViewBase battleCardView, BattlePlayerViewBase battleView, IBattleResourceMgr resourceMgr)
            : base(true, battleCardView, battleView, resourceMgr)
        {

        }
    }

    /// <summary>
    /// エネミーのCardVfxCreatorBase
    /// </summary>
    public class EnemyClassCardVfxCreator : ClassCardVfxCreatorBase
    {
        /// <summary>
        /// Passes false for isPlayer to the base.
        /// </summary>
        public EnemyClassCardVfxCreator(ClassBattleCardViewBase battleCardView, BattlePlayerViewBase battleView, IBattleResourceMgr resourceMgr)
            : base(false, battleCardView, battleView, resourceMgr)
        {

        }

        protected override void SetupDamageVfxEvent(DamageVfx vfx)
        {
            // Only calls the base, so the enemy gets the same damage voice handling as the player.
            base.SetupDamageVfxEvent(vfx);
        }
    }
}
