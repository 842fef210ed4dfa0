using UnityEngine;

/// <summary>
/// Exposes the serialized GimicAudioList string array for other components to read.
/// </summary>
public class AudioList : MonoBehaviour {
	[SerializeField]
	public string[] GimicAudioList;
}
