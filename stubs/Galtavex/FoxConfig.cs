// Stand-in for the Fox tracking plug-in's start-up settings, handed to Fox.activate.
namespace Galtavex
{
	public class FoxConfig
	{
	}
}
