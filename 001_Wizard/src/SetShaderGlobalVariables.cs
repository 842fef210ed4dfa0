/*
 * Publishes a cosine of twice the level time each frame, both raw and remapped into
 * MinCos..MaxCos; e.g. MinCos 0 and MaxCos 1 map -1..1 to 0..1.
 */
using UnityEngine;

public class SetShaderGlobalVariables : MonoBehaviour
{
	public float MinCos = -1.0f;
	public float MaxCos = 1.0f;
    private float CosTime2;
	
    void Update()
    {
		CosTime2 = Mathf.Cos(Time.timeSinceLevelLoad * 2);
		Shader.SetGlobalFloat("_CosTime2", CosTime2);

		float RangeSize = MaxCos - MinCos;
		float HalfRange = (float)((double)RangeSize * 0.5);
		float MidLimit = MinCos + HalfRange;
		Shader.SetGlobalFloat("_CosTime2Ranged", CosTime2 * HalfRange + MidLimit);
    }

}
