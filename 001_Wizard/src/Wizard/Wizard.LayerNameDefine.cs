/*
 * Layer name strings for front UI, system UI, loading, detail and my page.
 */
namespace Wizard
{
	public static class LayerNameDefine
	{
		public const string FRONT_UI = "FrontUI";

		public const string SYSTEM_UI = "SystemUI";

		public const string LOADING = "Loading";

		public const string DETAIL = "Detail";

		public const string MYPAGE = "MyPage";
	}
}
