/*
 * Animates six global shader factors from the wave settings of one chosen material. Awake reads
 * three direction angles, speeds and amplitudes from that material. Start turns each angle into a
 * sine/cosine vector, and Update combines these with time so each wave yields an x and a y factor.
 * The material must be assigned before Awake runs.
 */
using UnityEngine;

public class SetShaderGlobalVariablesForLightMulti : MonoBehaviour
{
    [SerializeField]
    private Material MaterialLightMulti;    // 카메라 노이즈쌩 쉐이더 적용가능한 머터리얼 중에서 아무거나 선정해서 건다.(동일한 값을 사용하기 때문)

    private float m_ShaderProperty_Direction1;
    private float m_ShaderProperty_Direction2;
    private float m_ShaderProperty_Direction3;
    private float m_ShaderProperty_Speed1;
    private float m_ShaderProperty_Speed2;
    private float m_ShaderProperty_Speed3;
    private float m_ShaderProperty_Amplitude1;
    private float m_ShaderProperty_Amplitude2;
    private float m_ShaderProperty_Amplitude3;
    
	private Vector2 m_Direction1;
    private Vector2 m_Direction2;
    private Vector2 m_Direction3;

    void Awake()
    {
        m_ShaderProperty_Direction1 = MaterialLightMulti.GetFloat("_Direction1");
        m_ShaderProperty_Direction2 = MaterialLightMulti.GetFloat("_Direction2");
        m_ShaderProperty_Direction3 = MaterialLightMulti.GetFloat("_Direction3");
        m_ShaderProperty_Speed1 = MaterialLightMulti.GetFloat("_Speed1");
        m_ShaderProperty_Speed2 = MaterialLightMulti.GetFloat("_Speed2");
        m_ShaderProperty_Speed3 = MaterialLightMulti.GetFloat("_Speed3");
        m_ShaderProperty_Amplitude1 = MaterialLightMulti.GetFloat("_Amplitude1");
        m_ShaderProperty_Amplitude2 = MaterialLightMulti.GetFloat("_Amplitude2");
        m_ShaderProperty_Amplitude3 = MaterialLightMulti.GetFloat("_Amplitude3");
    }
    
	void Start()
    {
        // The angle is in radians and becomes (sin, cos), so 0 gives (0, 1) and pi/2 gives (1, 0).
        m_Direction1 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction1), Mathf.Cos(m_ShaderProperty_Direction1));
        m_Direction2 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction2), Mathf.Cos(m_ShaderProperty_Direction2));
        m_Direction3 = new Vector2(Mathf.Sin(m_ShaderProperty_Direction3), Mathf.Cos(m_ShaderProperty_Direction3));
    }

    void Update()
    {
        // A small shared wobble, never larger than 0.001, added to all six factors.
        float fRandom1 = Mathf.Sin(Time.timeSinceLevelLoad * 0.5f) * Mathf.Sin(Time.timeSinceLevelLoad * 5) * 0.001f;

        float fFactor1 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed1);
        float fFactor2 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed2);
        float fFactor3 = Mathf.Cos(Time.timeSinceLevelLoad * m_ShaderProperty_Speed3);

        // Each factor is the direction component times cos(time*speed) times the amplitude; e.g.
        // angle 0, amplitude 0.02 and a cosine of 1 give Factor1 0 and Factor2 0.02 before the
        // wobble.
        float fLocalFactor1 = m_Direction1.x * fFactor1 * m_ShaderProperty_Amplitude1 + fRandom1;
        float fLocalFactor2 = m_Direction1.y * fFactor1 * m_ShaderProperty_Amplitude1 + fRandom1;

        float fLocalFactor3 = m_Direction2.x * fFactor2 * m_ShaderProperty_Amplitude2 + fRandom1;
        float fLocalFactor4 = m_Direction2.y * fFactor2 * m_ShaderProperty_Amplitude2 + fRandom1;

        float fLocalFactor5 = m_Direction3.x * fFactor3 * m_ShaderProperty_Amplitude3 + fRandom1;
        float fLocalFactor6 = m_Direction3.y * fFactor3 * m_ShaderProperty_Amplitude3 + fRandom1;

        // Factors 1-2, 3-4 and 5-6 are the x and y of waves 1, 2 and 3.
        Shader.SetGlobalFloat("_LightMulti_Factor1", fLocalFactor1);
        Shader.SetGlobalFloat("_LightMulti_Factor2", fLocalFactor2);
        Shader.SetGlobalFloat("_LightMulti_Factor3", fLocalFactor3);
        Shader.SetGlobalFloat("_LightMulti_Factor4", fLocalFactor4);
        Shader.SetGlobalFloat("_LightMulti_Factor5", fLocalFactor5);
        Shader.SetGlobalFloat("_LightMulti_Factor6", fLocalFactor6);
    }
}
