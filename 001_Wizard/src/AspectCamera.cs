/// <summary>
/// How much of the screen the area safe from cut-outs covers, 1 for the whole screen. The game
/// runs in a window here, all of which is safe.
/// </summary>
public static class AspectCamera
{
	public static float SafeAreaRate { get; set; } = 1f;
}
