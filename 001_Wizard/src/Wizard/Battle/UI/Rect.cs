namespace Common
{
	/// <summary>
	/// The rectangle of the common library, which the battle log tabs name as Rect in place of the
	/// engine's; they use no member of it.
	/// </summary>
	public struct Rect
	{
	}
}
