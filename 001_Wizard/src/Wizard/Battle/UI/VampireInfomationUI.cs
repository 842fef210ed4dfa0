/*
 * Builds and updates one player's class information panel. LoadResources queues a step after the
 * base resources: it creates the panel from a prefab, wires press and release to the alert, and
 * leaves the panel hidden. SetUpEvent hooks UpdateRevengeCount to the berserk-check and
 * combat-modifier events. UpdateRevengeCount sets the labels and chain sprite from enp.Class.Life
 * and the force-berserk state. It returns a visual effect only when force berserk has just begun.
 * ShowInfomation, HideInfomation and Recovery use _infomationUI, so the vfx from LoadResources
 * must have played first.
 */
using Wizard.Battle.Model;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.UI
{
	public class VampireInfomationUI : ClassInfomationUIBase
	{
		int _classLife;

		BattlePlayerViewBase _SelfBattlePlayerView;

		UILabel _label1;
		UILabel _label2;

		GameObject _chainSprite;

		public VampireInfomationUI(BattlePlayerBase player, BattlePlayerViewBase battlePlayerView) : base(player)
		{
			_SelfBattlePlayerView = battlePlayerView;
		}

		public override void ShowInfomation(bool playEffect)
		{
			// The base is always called with true, whatever playEffect is.
			base.ShowInfomation(true);

			_infomationUI.SetActive(true);

			UpdateRevengeCount();
		}

		public override void HideInfomation()
		{
			base.HideInfomation();

			_infomationUI.SetActive(false);
		}

		protected override void ShowAlert()
		{
			// No alert appears while the player's view is not touchable.
			if(!_SelfBattlePlayerView.IsTouchable()) { return; }

			// For example, life 11 with a ForceBerserkCount of 0 picks Battle_0457, while life 10,
			// or any count above 0, picks Battle_0458.
			if (enp.Class.Life > 10 && enp.Class.SkillApplyInformation.ForceBerserkCount <= 0)
			{
				//RevengeLv1
				AlertReset("Battle_0457");
			}
			else
			{
				//RevengeLv2
				AlertReset("Battle_0458");
			}
		}

		protected override void HideAlert()
		{
			if (_alertObject != null)
			{
				_alertObject.SetActive(false);
			}
		}
		public override VfxBase LoadResources(Transform parent, bool isPlayer)
		{
			var vfx = SequentialVfxPlayer.Create();
			vfx.Register(base.LoadResources(parent, isPlayer));
			vfx.Register(InstantVfx.Create(() =>
			{
				// The prefab is loaded by path and then fetched with the same path to be added as
				// a child of parent.
				GameMgr.GetIns().GetPrefabMgr().Load("UI/Battle/ClassInfomation_6");

				_infomationUI = NGUITools.AddChild(parent.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("UI/Battle/ClassInfomation_6"));
				_infomationUI.transform.parent = parent;
				_infomationUI.transform.localPosition = GetClassInfomationPosition(isPlayer);

				_informationButton = _infomationUI.GetComponent<WizardUIButton>();
				// Holding the panel shows the alert, and releasing it hides the alert.
				_informationButton.onPress.Add(new EventDelegate(() => ShowAlert()));
				_informationButton.onRelease.Add(new EventDelegate(() => HideAlert()));

				_label1 = _infomationUI.transform.Find("Label_1").gameObject.GetComponent<UILabel>();
				_label1.text = Data.SystemText.Get("Battle_0440");

				_label2 = _infomationUI.transform.Find("Label_2").gameObject.GetComponent<UILabel>();

				_chainSprite = _infomationUI.transform.Find("ChainSprite").gameObject;

				var objects = new System.Collections.Generic.List<GameObject>();
				objects.Add(_infomationUI);
				UIManager.GetInstance().AttachAtlas(objects, true);

				// The panel stays hidden until ShowInfomation activates it.
				_infomationUI.SetActive(false);
			}));
			return vfx;
		}

		public override void SetUpEvent(BattlePlayerBase player)
		{
			base.SetUpEvent(player);

			// The handlers return the effect from UpdateRevengeCount, and the flag passed in marks
			// whether force berserk started now.
			ClassBattleCardBase classBattleCard = (ClassBattleCardBase)(object)player.Class;

			classBattleCard.OnBerserkCheck += (isNowForceVerserk) =>
			{
				return UpdateRevengeCount(isNowForceVerserk);
			};

			((SkillApplyInformation)(object)classBattleCard.SkillApplyInformation).OnGiveCombatValueModifire += (isNowForceVerserk) =>
			{
				return UpdateRevengeCount(isNowForceVerserk);
			};
		}

		public override void Recovery()
		{
			base.Recovery();

			//とりあえず SetActive(false) → (true) で毎回更新するがかかるようにしている
			_infomationUI.SetActive(false);
			// Toggling the panel off and on forces its contents to refresh on each recovery.
			_infomationUI.SetActive(true);
		}

		private VfxBase UpdateRevengeCount(bool isNowForceVerserk = false)
		{
			// The NullVfx is returned unless force berserk is active and isNowForceVerserk is
			// true, in which case the effect plays on the panel.
			VfxBase effect = NullVfx.GetInstance();

			if (_infomationUI != null)
			{
				if (enp.Class.SkillApplyInformation.IsForceBerserk)
				{
					if (isNowForceVerserk)
					{
						effect = new LoadAndPlayEffectVfx("stt_act_forceberserk_1", "se_stt_act_forceberserk_1", _infomationUI.gameObject.transform, 0f);
					}
				}

				//vsヴァンとき、エンブレム。
				if (enp.Class.Life > 10 && !enp.Class.SkillApplyInformation.IsForceBerserk)
				{
					_label1.text = Data.SystemText.Get("Battle_0440");
					_label1.gameObject.SetActive(true);

					// The count is life above 10, so life 14 shows "4".
					_label2.text = (enp.Class.Life - 10).ToString();
					_label2.gameObject.SetActive(true);

					//チェーンスプライト
					_chainSprite.SetActive(true);
				}
				// 呪い :「10以下か強制のとき消えるように
				else if (enp.Class.Life <= 10 || enp.Class.SkillApplyInformation.IsForceBerserk)
				{
					// Only the count and chain are hidden here, and _label1 keeps its text.
					_label2.gameObject.SetActive(false);
					//チェーンスプライト
					_chainSprite.SetActive(false);
				}
			}
			return effect;
		}
	}
}
