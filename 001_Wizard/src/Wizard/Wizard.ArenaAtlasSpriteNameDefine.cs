/*
 * Sprite name format for a closed box; {0:D2} turns 3 into 03.
 */
namespace Wizard
{
	public static class ArenaAtlasSpriteNameDefine
	{
		public const string TREASURE_BOX_FORMAT = "box_2pick_{0:D2}_close";
	}
}
