using UnityEngine;
using System;
using Wizard;

/// <summary>
/// Global-namespace replacement for UnityEngine.Debug. Code that imports UnityEngine and calls
/// Debug unqualified binds here, because global types are found before using directives. Each
/// member marked Conditional("RENVITRA_DEBUG") is removed from the calling code, argument
/// expressions included, unless that symbol is defined where the call is compiled; even then the
/// bodies are empty. Only the error and exception methods run in every build, and they write to the
/// local trace log instead of the console.
/// </summary>
public static class Debug
{
	//-------------------------------------------
	// v.Enables/Disables debug features in non-Unity development build mode.
	public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }


	//-------------------------------------------
	// v.Asserts that a condition is true.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void Assert( bool condition ) { }

	//-------------------------------------------
	// v.Asserts that a condition is true.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void Assert( bool condition, string message ) { }

	//-------------------------------------------
	// v.Asserts that a condition is true.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void Assert( bool condition, string format, params object[] args ) { }

	//-------------------------------------------
	// v.Pauses the editor.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void Break() { }

	//-------------------------------------------
	// v.Clears errors from the developer console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void ClearDeveloperConsole() { }


	//-------------------------------------------
	// v.Draws a line between specified start and end points.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawLine( Vector3 start, Vector3 end ) { }

	//-------------------------------------------
	// v.Draws a line between specified start and end points.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawLine( Vector3 start, Vector3 end, Color color ) { }

	//-------------------------------------------
	// v.Draws a line between specified start and end points.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration ) { }

	//-------------------------------------------
	// v.Draws a line between specified start and end points.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration, bool depthTest ) { }

	//-------------------------------------------
	// v.Draws a line starting at start and going in the direction of dir.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawRay( Vector3 start, Vector3 dir ) { }

	//-------------------------------------------
	// v.Draws a line starting at start and going in the direction of dir.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawRay( Vector3 start, Vector3 dir, Color color ) { }

	//-------------------------------------------
	// v.Draws a line starting at start and going in the direction of dir.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration ) { }

	//-------------------------------------------
	// v.Draws a line starting at start and going in the direction of dir.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration, bool depthTest ) { }


	//-------------------------------------------
	// v.Logs message to the Unity Console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void Log( object message, UnityEngine.Object context = null ) { }

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a formatted message to the Unity Console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void LogFormat( string format, params object[] args ) { }

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a formatted message to the Unity Console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void LogFormat( UnityEngine.Object context, string format, params object[] args ) { }


	//-------------------------------------------
	// v.A variant of Debug.Log that logs an error message to the console.
	public static void LogError( object message, UnityEngine.Object context = null )
	{
    // Runs in every build. Only the message text is kept; the context object is not recorded.
    LocalLog.AccumulateTraceLog(message.ToString());
	}

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a formatted error message to the Unity console.
	public static void LogErrorFormat( string format, params object[] args )
	{
    LocalLog.AccumulateTraceLog(format.ToString());
	}

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a formatted error message to the Unity console.
	public static void LogErrorFormat( UnityEngine.Object context, string format, params object[] args )
	{
    LocalLog.AccumulateTraceLog(format + "Context:" + context.ToString() + "Params:" + args.ToString());
	}

	//-------------------------------------------
	// v.Logs a formatted exception message to the Unity console.
	public static void LogException( System.Exception exception )
	{
    // Exception.ToString includes the type, message and stack trace, so the trace entry carries
    // the whole exception.
    LocalLog.AccumulateTraceLog(exception.ToString());
	}

	//-------------------------------------------
	// v.Logs a formatted exception message to the Unity console.
	public static void LogException( System.Exception exception, UnityEngine.Object context )
	{
    LocalLog.AccumulateTraceLog(exception.ToString() + "Context:" + context.ToString());
	}


	//-------------------------------------------
	// v.A variant of Debug.Log that logs a warning message to the console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void LogWarning( object message, UnityEngine.Object context = null ) { }

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a warning message to the console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void LogWarningFormat( string format, params object[] args ) { }

	//-------------------------------------------
	// v.A variant of Debug.Log that logs a warning message to the console.
	[System.Diagnostics.Conditional( "RENVITRA_DEBUG" )]
	public static void LogWarningFormat( UnityEngine.Object context, string format, params object[] args ) { }
}
