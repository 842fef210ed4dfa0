/*
 * Reads and writes the system clipboard via GUIUtility.systemCopyBuffer.
 */
using UnityEngine;


public class ClipboardHelper {
	
	public static string Clipboard {
		get {
			return GUIUtility.systemCopyBuffer;
		}
		set {
			GUIUtility.systemCopyBuffer = value;
		}
	}
}
