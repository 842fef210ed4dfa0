/*
 * A component that only holds a list of Shader references set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderCommonList : MonoBehaviour
{
	public List<Shader> PreloadShaders = new List<Shader>();
}
