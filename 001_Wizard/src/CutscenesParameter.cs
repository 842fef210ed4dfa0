/// <summary>
/// バトル結果の演出(カットシーン)に渡すパラメータの種類。
/// </summary>
public class CutscenesParameter
{
	/// <summary>リーダーのクラス。値はクラスIDと同じ(0はニュートラル)</summary>
	public enum ClassEnum
	{
		/// <summary>
		/// Members count up from 0 in order, so CLASS_1 is 1 and CLASS_8 is 8, and a class id casts
		/// straight to this enum.
		/// </summary>
		NEUTRAL = 0,
		CLASS_1,
		CLASS_2,
		CLASS_3,
		CLASS_4,
		CLASS_5,
		CLASS_6,
		CLASS_7,
		CLASS_8,
	}

	/// <summary>デッキのフォーマット。値はFormatと同じ</summary>
	public enum DeckFormat
	{
		/// <summary>
		/// Each member copies its number from Wizard.Format, so a cast either way keeps the value.
		/// </summary>
		Rotation = Wizard.Format.Rotation,
		Unlimited = Wizard.Format.Unlimited,
	}
}
