// Stand-in for the options of an install report of the Fox tracking plug-in.
namespace Galtavex
{
	public class FoxTrackOption
	{
	}
}
