using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Wizard.Tests
{
	/// <summary>
	/// The tests save into a folder of their own beside the test assembly, apart from the program's
	/// save folder: the engine stand-in reads the setting WIZARD_SAVE_PATH.
	/// </summary>
	static class SaveFolder
	{
		[ModuleInitializer]
		internal static void Set()
		{
			Environment.SetEnvironmentVariable("WIZARD_SAVE_PATH", Path.Combine(AppContext.BaseDirectory, "save"));
		}
	}
}
