/*
 * Applies a flat ambient colour and intensity while enabled, and restores fixed grey defaults with
 * intensity 1 when disabled or destroyed. Awake first writes the defaults, then OnEnable
 * overwrites them with the inspector values.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SetLighting : MonoBehaviour
{
    private static readonly Color kAmbientColor = new Color(0.19921875f, 0.19921875f, 0.19921875f);

    private const float kIntensity = 1f;

    public Color lightingAmbientColor = kAmbientColor;
    public float lightingIntgensity = kIntensity;


    void Awake()
    {
        ambientOnOff(false);
    }

    void OnEnable()
    {
        ambientOnOff(true);
    }

    void OnDestroy()
    {
        ambientOnOff(false);
    }

    void OnDisable()
    {
        ambientOnOff(false);
    }

    private void ambientOnOff(bool on)
    {
        if (on)
        {
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = lightingAmbientColor;
            // AmbientMode.Flat is set in both branches, so switching off never returns to skybox
            // or gradient ambient.
            RenderSettings.ambientIntensity = lightingIntgensity;
        }
        else
        {
            RenderSettings.ambientMode = AmbientMode.Flat;
            RenderSettings.ambientLight = kAmbientColor;
            RenderSettings.ambientIntensity = kIntensity;
        }

    }
}
