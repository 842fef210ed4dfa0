using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Lays its active children out one below the other, each taking the height of its own
	/// widgets (unlike UIGrid's fixed cells), with a gap between them.
	/// </summary>
	public class FlexibleGrid : MonoBehaviour
	{
		[SerializeField]
		private float _spacing = 0f;

		public void Reposition()
		{
			float y = 0f;
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i);
				if (!child.gameObject.activeSelf)
				{
					continue;
				}
				var bounds = NGUIMath.CalculateRelativeWidgetBounds(child);
				child.localPosition = new Vector3(child.localPosition.x, y - bounds.max.y, child.localPosition.z);
				y -= bounds.size.y + _spacing;
			}
		}
	}
}
