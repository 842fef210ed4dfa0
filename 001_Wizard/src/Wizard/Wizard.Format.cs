/*
 * Deck formats; Max and None share value 2, so they compare equal.
 */
namespace Wizard
{
	public enum Format
	{
		Rotation,
		Unlimited,
		Max,
		None = 2,
		PreRotation = 3,
		Sealed = 4,
		/// <summary>どんな形式とも対戦できるアリーナのデッキ (PreRotation のルームで登録する形式)</summary>
		Arena = 5,
		HoFOnlyMenu = 31,
		All = 100
	}
}
