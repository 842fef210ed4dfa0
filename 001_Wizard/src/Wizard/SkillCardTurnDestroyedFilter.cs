/*
 * Ignores the incoming cards and asks the battle player on the owner card's side for cards
 * destroyed on a given turn. The target key and turn offset come from text of the form
 * "target:offset".
 */
namespace Wizard {
    using Wizard.Battle;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ターンでカードを指定するフィルター。
    ///  自分自身が破壞されたカードの取得
    /// </summary>
    public class SkillCardTurnDestroyedFilter : ISkillCardFilter
    {
        IReadOnlyBattleCardInfo _ownerCard;
        int _turnOffset;

        protected readonly string _target = string.Empty;

        public SkillCardTurnDestroyedFilter(IReadOnlyBattleCardInfo card, string valueStr)
        {
            this._ownerCard = card;

            var values = valueStr.Split(':');
            // Only text that splits into exactly two parts is parsed; "abc:2" gives target "abc"
            // and offset 2. Any other shape leaves the target empty and the offset 0.
            if(values.Count() == 2)
            {
                _target = values[0];
                // int.Parse throws if the part after the colon is not a number.
                this._turnOffset = int.Parse(values[1]);
            }
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            // The side is resolved on every call from the owner's current IsPlayer, through the
            // shared BattleMgrBase instance.
            var battlePlayer = BattleMgrBase.GetIns().GetBattlePlayer(this._ownerCard.IsPlayer);

            return battlePlayer.GetSpecificTurnDestroyCards(_target, this._turnOffset);
        }
    }
}
