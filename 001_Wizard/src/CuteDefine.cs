/// <summary>
/// Groups compile-time constants: a frame-rate cap, a 960 by 640 base screen size with its halves,
/// and flags for optional external SDKs.
/// </summary>
public class CuteDefine
{
	public const int MAX_FRAME_RATE = 60;
	public const int BASE_SCREEN_WIDTH = 960;
	/// <summary>
	/// Integer division gives 960 / 2 = 480, and likewise 640 / 2 = 320 below.
	/// </summary>
	public const int BASE_SCREEN_WIDTH_HALP = BASE_SCREEN_WIDTH / 2;
	public const int BASE_SCREEN_HEIGHT = 640;
	public const int BASE_SCREEN_HEIGHT_HALP = BASE_SCREEN_HEIGHT / 2;

	// -------------------- 外部SDK利用時に有効にする
	public const bool USE_FOX = true;
	public const bool USE_APPSFLYER = false;
	// -------------------------------------------

	public const string appsFlyerDevelopKey = "YOUR_APPSFLYER_DEV_KEY";
	public const string appID = "";
}
