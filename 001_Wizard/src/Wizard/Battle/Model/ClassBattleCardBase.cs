namespace Wizard.Battle.Model
{
	using System;
	using Wizard.Battle.Player.ClassCharacter;
	using Wizard.Battle.View;
	using Wizard.Battle.View.Vfx;

	/// <summary>
	/// The leader of a side: a card that is always in play, with life (20 at the start) and no
	/// attack. When its life reaches 0 its side loses.
	/// </summary>
	public class ClassBattleCardBase : BattleCardBase
	{
		public const int DEFAULT_LIFE = 20;

		int _maxLife;

		public ClassBattleCardBase(BuildInfo buildInfo, int charaId, int maxLife = DEFAULT_LIFE) : base(buildInfo)
		{
			CharaId = charaId;
			_maxLife = maxLife;
			SetZone(ZONE.INPLAY);
		}

		public int CharaId { get; private set; }
		public override bool IsUnit { get { return false; } }
		public override bool IsSpell { get { return false; } }
		public override bool IsField { get { return false; } }
		public override bool IsChantField { get { return false; } }
		public override bool IsClass { get { return true; } }
		public override int BaseAtk { get { return 0; } }
		public override int BaseMaxLife { get { return _maxLife; } }
		public override bool HasSpellCharge { get { return false; } }
		public override bool CanEvolve { get { return false; } }

		public ClassBattleCardViewBase ClassBattleCardView { get { return BattleCardView as ClassBattleCardViewBase; } }

		/// <summary>
		/// Raised with the berserk (vengeance) state when the leader's life or effects change it.
		/// </summary>
		public event Func<bool, VfxBase> OnBerserkCheck;
		public event Func<BattleCardBase, SkillProcessor, VfxBase> OnRetire;

		/// <summary>
		/// Raised when damage brings the leader's life to 0.
		/// </summary>
		public event Action OnDamageDestroy;

		protected override void ClearHandlers()
		{
			base.ClearHandlers();
			OnBerserkCheck = null;
			OnRetire = null;
			OnDamageDestroy = null;
		}

		/// <summary>
		/// Takes damage like any card (OnDamaged raises OnDamageDestroy at 0 life).
		/// </summary>
		public VfxWith<int> DamageClass(int damage, bool isSkillDamage)
		{
			return Damage(damage, isSkillDamage);
		}

		/// <summary>
		/// Whatever damaged the leader (an attack or a skill): at 0 life OnDamageDestroy is raised,
		/// and the vengeance state is checked again.
		/// </summary>
		protected override void OnDamaged(int damage)
		{
			if (Life <= 0 && OnDamageDestroy != null)
			{
				OnDamageDestroy();
			}
			CheckBerserk();
		}

		/// <summary>
		/// A prepared board state: the leader's life and its maximum (at least the life).
		/// </summary>
		public void SetLife(int life, int maxLife)
		{
			_maxLife = Math.Max(Math.Max(life, maxLife), 1);
			SetDamage(_maxLife - Math.Max(life, 0));
			CheckBerserk();
		}

		/// <summary>
		/// The leader's card data is read again from the card master.
		/// </summary>
		public void CreateParameter()
		{
			ReloadParameter();
		}

		public VfxBase CheckBerserk()
		{
			var result = SequentialVfxPlayer.Create();
			if (OnBerserkCheck != null)
			{
				foreach (Func<bool, VfxBase> handler in OnBerserkCheck.GetInvocationList())
				{
					result.Register(handler(SkillApplyInformation.IsForceBerserk));
				}
			}
			return result;
		}

		/// <summary>
		/// The side gives up: the leader's life falls to 0.
		/// </summary>
		public VfxBase Retire(SkillProcessor skillProcessor)
		{
			var result = SequentialVfxPlayer.Create();
			result.Register(Damage(Life, false).Vfx);
			if (OnRetire != null)
			{
				foreach (Func<BattleCardBase, SkillProcessor, VfxBase> handler in OnRetire.GetInvocationList())
				{
					result.Register(handler(this, skillProcessor));
				}
			}
			return result;
		}

		/// <summary>
		/// The defeated leader leaves the field: its life is 0 and its destruction is shown.
		/// With isForce the destruction is shown even if its life was not brought to 0 by damage
		/// (a battle restored at its end).
		/// </summary>
		public VfxBase DestroyInPlay(SkillProcessor skillProcessor, bool isForce)
		{
			if (!isForce && Life > 0)
			{
				return NullVfx.GetInstance();
			}
			if (Life > 0)
			{
				Damage(Life, false);
			}
			return VfxCreator.CreateDestroy(DeathTypeInfo, SelfBattlePlayer);
		}

		/// <summary>
		/// Shows the buffs given to the leader again.
		/// </summary>
		public void UpdateBuffView()
		{
			CheckBerserk();
		}
	}
}
