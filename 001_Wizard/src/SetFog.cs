/*
 * Turns on a linear distance fog while this component is enabled. When it is disabled or
 * destroyed, the fog reverts to a clear colour spanning 0 to 1000. Each change writes
 * RenderSettings, matching global shader values and a shader keyword.
 */
using UnityEngine;

public class SetFog : MonoBehaviour
{
    private const float kFogStartDistance = 0f;
    private const float kFogEndDistance = 1000f;
    private static readonly Color kFogColor = Color.clear;

    public float fogStartDistance;
    public Color fogColor = kFogColor;
    public float fogEndDistance = kFogEndDistance;

    void Awake()
    {
        fogOnOff(false);
    }

    void OnEnable()
    {
        fogOnOff(true);
    }

    void OnDisable()
    {
        fogOnOff(false);
    }

    void OnDestroy()
    {
        fogOnOff(false);
    }

    private void fogOnOff(bool on)
    {
        Color color;
        float start;
        float end;

        if (on)
        {
            Shader.EnableKeyword("WIZARD_FOG_ON");

            color = fogColor;
            start = fogStartDistance;
            end = fogEndDistance;
        }
        else
        {
            Shader.DisableKeyword("WIZARD_FOG_ON");

            color = kFogColor;
            start = kFogStartDistance;
            end = kFogEndDistance;
        }

        RenderSettings.fogMode = FogMode.Linear;

        RenderSettings.fogColor = color;
        RenderSettings.fogStartDistance = start;
        RenderSettings.fogEndDistance = end;

        Shader.SetGlobalColor("_ColorFog", color);
        Shader.SetGlobalFloat("_DistFogStart", start);
        Shader.SetGlobalFloat("_DistFogEnd", end);

        // dist*param0+param1 equals (end-dist)/(end-start), which is 1 at start and 0 at end; e.g.
        // start 0 and end 1000 give -0.001 and 1. Start must differ from end, or both values
        // become infinite or NaN.
        float param0 = (-1f / (end - start));
        float param1 = end / (end - start);
        Shader.SetGlobalFloat("_FogParam0", param0);
        Shader.SetGlobalFloat("_FogParam1", param1);
    }
}
