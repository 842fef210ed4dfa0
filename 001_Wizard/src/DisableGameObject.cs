using UnityEngine;

///<summary>
///アニメーションから使うだけの物
///</summary>
public class DisableGameObject : MonoBehaviour
{
	///<summary>
	///自GameObjectを非アクティブにする
	///</summary>
	public void Disable()
	{
		// Deactivating this object also hides all of its children.
		gameObject.SetActive( false );
	}
}
