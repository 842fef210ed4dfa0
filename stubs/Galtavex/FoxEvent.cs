// Stand-in for one event of the Fox tracking plug-in, handed to Fox.trackEvent.
namespace Galtavex
{
	public class FoxEvent
	{
	}
}
