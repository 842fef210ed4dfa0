/*
 * A default factory that turns card events into VfxBase objects bound to one card view. Covered
 * events include draw, pick, destroy, buffs, keyword statuses, attack, damage, healing and
 * affiliation change. Each method builds a new vfx from the stored view, side flag and resource
 * manager. Every method is virtual so a subclass can swap in its own visuals. Several of them
 * return NullVfx here, so nothing is shown for those events unless a subclass overrides them. The
 * buff and debuff start/stop methods share one helper, which wraps the vfx in a sequential player
 * with an optional trailing pause.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class CardVfxCreatorBase : ICardVfxCreator
    {
        /// <summary>
        /// Chooses between the player and opponent card-reveal effects on draw, and tells AttackVfx
        /// which side attacks.
        /// </summary>
        protected readonly bool m_isPlayer;
        protected readonly BattleCardView _battleCardView;
        protected readonly IBattleResourceMgr m_resourceMgr;

        /// <summary>
        /// Pause in seconds appended after a buff or debuff status change when useWait is true.
        /// </summary>
        private const float REFRESH_CARD_PARAMETER_WAIT_TIME = 0.2f;

        public CardVfxCreatorBase(bool isPlayer, BattleCardView battleCardView, IBattleResourceMgr resourceMgr)
        {
            m_isPlayer = isPlayer;
            _battleCardView = battleCardView;
            this.m_resourceMgr = resourceMgr;
        }

        /// <summary>
        /// The player's draw reveal and the opponent's draw reveal use different vfx classes.
        /// </summary>
        public virtual VfxBase CreateDraw(Vector3 pos, bool isCardRare)
        {
            if (m_isPlayer)
            {
                return new PlayerOpenCardVfx(_battleCardView, pos, isCardRare);
            }

            return new OpponentOpenCardVfx(_battleCardView, pos, isCardRare);
        }

        public virtual VfxBase CreatePick()
        {
            return new StartSummonCardVfx(_battleCardView, m_resourceMgr);
        }

        /// <summary>
        /// A field card's destruction shows nothing by default. Hand destruction and banish get
        /// real effects below.
        /// </summary>
        public virtual VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateDestroyHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new DestroyHandCardVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        public virtual VfxBase CreateBanish(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new BanishVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        /// <summary>
        /// Unlike its neighbours this returns VfxWithLoading, so callers receive a type that
        /// carries its own resource loading.
        /// </summary>
        public virtual VfxWithLoading CreateBanishHand(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            return new BanishHandVfx(_battleCardView, deathTypes, battlePlayerBase, m_resourceMgr);
        }

        public virtual VfxBase CreateParameterChange(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve)
        {
            return new ParameterChangeVfx(this._battleCardView, parameterChangeInfo, isDead, isEvolve);
        }

        public virtual VfxBase CreateBuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartBuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateBuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StopBuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateDebuffStart(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StartDebuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateDebuffStop(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true)
        {
            return CreateChangeBuffStatusVfx(new StopDebuffVfx(_battleCardView, parameterChangeInfo), useWait);
        }

        public virtual VfxBase CreateBuffStartInHand(BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool useWait = true, bool isDebuff = false)
        {
            return CreateChangeBuffStatusVfx(new StartBuffInHandVfx(_battleCardView, parameterChangeInfo, isDebuff), useWait);
        }

        /// <summary>
        /// Runs originalVfx first and, if useWait is set, then a 0.2 s WaitVfx. Passing false for
        /// useWait lets several status changes play back to back without pauses.
        /// </summary>
        private VfxBase CreateChangeBuffStatusVfx(VfxBase originalVfx, bool useWait)
        {
            var vfxPlayer = SequentialVfxPlayer.Create(originalVfx);

            if (useWait)
            {
                vfxPlayer.Register(WaitVfx.Create(REFRESH_CARD_PARAMETER_WAIT_TIME));
            }

            return vfxPlayer;
        }

        public virtual VfxBase CreateGuardStart()
        {
            return new GuardStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateGuardStop()
        {
            return new GuardStopVfx(_battleCardView);
        }

        /// <summary>
        /// The icon is keyed as "killer", and CreateKillerStop removes it by that same key, so the
        /// two strings must stay identical. Drain uses the same pattern with "drain".
        /// </summary>
        public virtual VfxBase CreateKillerStart()
        {
            return _battleCardView.AddBattleCardIcon("killer", "battle_notice_status_01");
        }

        public virtual VfxBase CreateKillerStop()
        {
            return _battleCardView.DeleteBattleCardIcon("killer");
        }

        public virtual VfxBase CreateProtectionStart(ProtectionColorType type)
        {
            return new ProtectionStartVfx(_battleCardView, type);
        }

        public virtual VfxBase CreateProtectionStop()
        {
            return new ProtectionStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateNotBeAttackedStart()
        {
            return new NotBeAttackedStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateNotBeAttackedStop()
        {
            return new NotBeAttackedStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateUntouchableStart()
        {
            return new UntouchableStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateUntouchableStop()
        {
            return new UntouchableStopVfx(_battleCardView);
        }

        public virtual VfxBase CreateQuick(bool hasAttacksRemaining, bool isCardUnableToAttackClass)
        {
            return new QuickVfx(_battleCardView, hasAttacksRemaining, isCardUnableToAttackClass);
        }

        public virtual VfxBase CreateSneakStart()
        {
            return new SneakStartVfx(_battleCardView);
        }

        public virtual VfxBase CreateSneakStop()
        {
            return new SneakStopVfx(_battleCardView);
        }
        public virtual VfxBase CreateForceCantAttackStart()
        {
            return new ForceCantAttackPlay(_battleCardView);
        }

        public virtual VfxBase CreateForceCantAttackStop()
        {
            return new ForceCantAttackStop(_battleCardView);
        }


        /// <summary>
        /// 吸血開始
        /// </summary>
        public virtual VfxBase CreateDrainStart()
        {
            /*
             * 「吸血」の表示
             */
            return _battleCardView.AddBattleCardIcon("drain", "battle_notice_status_07");
        }

        /// <summary>
        /// 吸血終了
        /// </summary>
        public virtual VfxBase CreateDrainStop()
        {
            /*
             * 「吸血」の表示消す
             */
            return _battleCardView.DeleteBattleCardIcon("drain");
        }

        /// <summary>
        /// Unlike the other methods this uses the two views it is given rather than
        /// _battleCardView.
        /// </summary>
        public virtual VfxBase CreateAttack(BattleCardView attackCardView, BattleCardView attackTargetCardView)
        {
            return new AttackVfx(attackCardView, attackTargetCardView, m_isPlayer, m_resourceMgr);
        }

        public virtual VfxBase CreateAttackFloatUp()
        {
            return new AttackFloatUpVfx(_battleCardView);
        }

        /// <summary>
        /// Only an attacker passes its remaining attack count on. For example, an attacker with
        /// attackableCount 2 gives 2, while a defender always gives 0 whatever count it was given.
        /// </summary>
        public virtual VfxBase CreateAttackFloatDown(bool isAttacker, bool isDead, int attackableCount)
        {
            var num = isAttacker ? attackableCount : 0;
            return new AttackFloatDownVfx(_battleCardView, num, isDead);
        }

        public virtual VfxBase CreateMoving(Vector3 pos)
        {
            return new CardMoveVfx(_battleCardView, pos);
        }

        /// <summary>
        /// The damage popup and the health refresh run in parallel. That way the health number
        /// updates while the damage figure shows.
        /// </summary>
        public virtual VfxBase CreateDamage(int damage, int currentHealth, int maxHealth, int baseHealth, bool isReflectedDamage, bool isSkillDamage)
        {
            var damageVfx = CreateDamageVfx(damage, isReflectedDamage);
            var refreshHealthVfx = new RefreshHealthVfx(this._battleCardView, currentHealth, maxHealth, baseHealth);

            return ParallelVfxPlayer.Create(damageVfx, refreshHealthVfx);
        }

        /// <summary>
        /// A reflected hit uses the ReflectedDamageVfx subclass, and any other hit uses a plain
        /// DamageVfx. Both are returned as DamageVfx.
        /// </summary>
        protected DamageVfx CreateDamageVfx(int damage, bool isReflectedDamage)
        {
            var vfx = isReflectedDamage ? new ReflectedDamageVfx(_battleCardView, damage) : new DamageVfx(_battleCardView, damage);

            return vfx;
        }

        /// <summary>
        /// The health refresh and the heal popup run in parallel, as in CreateDamage.
        /// </summary>
        public virtual VfxBase CreateHealing(int healAmount, int currentHealth, int maxHealth, int baseHealth)
        {
            var refreshHealth = new RefreshHealthVfx(this._battleCardView, currentHealth, maxHealth, baseHealth);
            var healingVfx = new HealingVfx(this._battleCardView, healAmount);

            return ParallelVfxPlayer.Create(refreshHealth, healingVfx);
        }

        public virtual VfxBase CreateMaskCardInPlay()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateReflectionStart()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateReflectionStop()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateHeavenlyAegisStart()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase CreateHeavenlyAegisStop()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The card itself is passed rather than the stored view, because ChangeAffiliationVfx
        /// needs the card's side and whether it is in hand.
        /// </summary>
        public virtual VfxBase CreateChangeAffiliation(BattleCardBase card ,CardBasePrm.ClanType clan, CardBasePrm.TribeType tribe)
        {
            return new ChangeAffiliationVfx(card, clan, tribe);
        }
    }
}
