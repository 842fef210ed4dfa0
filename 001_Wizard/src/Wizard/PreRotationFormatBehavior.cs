/*
 * Keeps the rotation rules but points card lookups, the usable card list and possession counts at
 * the pre-rotation card master.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// 事前リリースのフォーマット: ローテーションの決まりで、カードは事前リリースのカードマスターから引く
	/// (RoomBase が PreRotation の部屋で使うカードマスター)。
	/// </summary>
	public class PreRotationFormatBehavior : RotationFormatBehavior, IFormatBehavior
	{
		/// <summary>
		/// Hidden with new, so a RotationFormatBehavior reference still sees the base value, while
		/// the re-listed IFormatBehavior maps to this member.
		/// </summary>
		public new CardMaster.UseType CardMasterUseType
		{
			get { return CardMaster.UseType.PreRotation; }
		}

		public new List<int> SortedDeckUsableCardList
		{
			get { return CardMaster.GetInstance(CardMasterUseType).GetAllCardIds(); }
		}

		public new int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard)
		{
			return GameMgr.GetIns().GetDataMgr().GetPossessionBaseCardNum(baseCardId, isIncludingSpotCard, CardMasterUseType);
		}
	}
}
