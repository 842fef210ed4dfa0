/*
 * Exposes a serialized BoxCollider reference set through EditorSetBoxCollieder. RequireComponent
 * ensures a BoxCollider exists on the object, but this field isn't filled from it automatically.
 */
namespace Wizard
{
	using UnityEngine;

	/// <summary>
	/// ブラウザ描画先のコライダーサイズです
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class WebViewScreen : MonoBehaviour
	{
		[SerializeField] private BoxCollider curBoxCollider;

		public WebViewScreen()
		{
		}

		public BoxCollider CurBoxCollider
		{
			get { return this.curBoxCollider; }
		}

		public void EditorSetBoxCollieder(BoxCollider setBoxCollider)
		{
			this.curBoxCollider = setBoxCollider;
		}
	}
}
