/*
 * Holds an inspector-assigned array of meshes on a game object.
 */
using UnityEngine;

public class SerializeEffectMesh : MonoBehaviour {

	//==============================
    //  メンバ変数
    //==============================
    [SerializeField]
    public Mesh[] SerializeMeshs;
}
