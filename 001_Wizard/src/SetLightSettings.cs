/*
 * Sets this object's Light intensity once at start from the Standalone settings struct.
 */
using UnityEngine;

public class SetLightSettings : MonoBehaviour {
	
	[ System.Serializable ]
	public struct SSetLightSettings {
		public	float	fIntensity;
	}

	public	SSetLightSettings	sSetLightSettings_Standalone;
	public	SSetLightSettings	sSetLightSettings_Mobile;
	
	// Use this for initialization
	void Start () {
		Light m_light = GetComponent<Light>();
		m_light.intensity = sSetLightSettings_Standalone.fIntensity;
	}
}
