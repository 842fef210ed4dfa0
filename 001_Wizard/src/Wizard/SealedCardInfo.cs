/*
 * One sealed pool card: the card id it comes from and whether it is a phantom card.
 */
namespace Wizard
{
	/// <summary>
	/// シールドプールのカード1枚 (元のカードIDと、借りたカードか)
	/// </summary>
	public class SealedCardInfo
	{
		public int OriginalCardId { get; private set; }
		public bool IsPhantom { get; private set; }

		public SealedCardInfo(int originalCardId, bool isPhantom)
		{
			OriginalCardId = originalCardId;
			IsPhantom = isPhantom;
		}
	}
}
