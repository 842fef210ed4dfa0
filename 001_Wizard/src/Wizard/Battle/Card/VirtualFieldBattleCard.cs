using UnityEngine;

using Wizard.Battle.Status;
using Wizard.Battle.View;
using Wizard.Battle.Operation;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Card
{
	/// @ingroup BattleCard
	/// @brief 実質非表示にしたフィールドカードのクラス
	public class VirtualFieldBattleCard : FieldBattleCard, IVirtualBattleCard
	{
        /// @brief ランダム効果を使用したかどうか
        public bool UsedRandomSkill { get; set; }

        /// <summary>
        /// Hidden field card used only for skill simulation: it has no visible view and produces no
        /// effects.
        /// </summary>
        public VirtualFieldBattleCard(BattleCardBase.BuildInfo buildInfo) : base(buildInfo) {}

		/// @brief 自身のビューを生成する
		/// @param buildInfo 生成に必要な情報
		/// @param isNullView Nullビューかどうか
		/// @return 生成したビュー
		protected override BattleCardView CreateView( BattleCardView.BuildInfo buildInfo, bool isNullView) {
            // Always returns a null view, whatever isNullView says, so this card never draws.
            return new NullFieldBattleCardView(buildInfo);
        }

		/// @brief 自身のVfx生成器を生成する
		/// @param isPlayer プレイヤーが所有しているか
        /// @param battleCardView カードビュー
		/// @param isNullView Nullビューかどうか
		/// @return 生成したVfx生成器
		protected override ICardVfxCreator CreateVfxCreator(bool isPlayer, BattleCardView battleCardView, bool isNullView) {
            // Always uses the shared null creator, so this card produces no effects.
            return NullCardVfxCreator.GetInstance();
        }

		/// @brief このカードのスキル生成器を作る
		/// @param selfBattlPlayer カードオーナー
		/// @param opponentBattlePlayer 敵プレイヤー
		/// @param resourceMgr リソースマネージャー
		/// @return スキル生成器
		public override SkillCreator CreateSkillCreator(BattlePlayerBase selfBattlPlayer, BattlePlayerBase opponentBattlePlayer, Resource.IBattleResourceMgr resourceMgr) {
			// The resource manager is taken from the card's build info.
			return new SimulateSkillCreator(this, selfBattlPlayer, opponentBattlePlayer, _buildInfo.ResourceMgr);
		}
	}
}
