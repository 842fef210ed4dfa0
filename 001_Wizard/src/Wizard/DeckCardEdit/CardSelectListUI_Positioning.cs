/*
 * Lays out card objects in a grid of _columnNum columns, filling each row left to right and
 * stepping rows downward, and moves each card toward its cell every frame. Change swaps the set of
 * objects, Immediate snaps them into place, and Update moves them by the fraction Speed, with
 * Offset shifting the whole grid.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カードを格子状に並べる。並べる先へ毎フレーム Speed の割合ずつ近づき、全体を Offset だけずらせる
	/// (ページを横へ送る演出に使う)。
	/// </summary>
	public class CardSelectListUI_Positioning : MonoBehaviour
	{
		[SerializeField] private int _columnNum = 8;
		[SerializeField] private Vector2 _cellSize = new Vector2(130f, 180f);

		/// <summary>目標の位置に近づく割合(1でその場に置く)</summary>
		public float Speed = 0.3f;
		/// <summary>並び全体のずれ</summary>
		public Vector3 Offset;

		private GameObject[] _objects = new GameObject[0];

		/// <summary>並べるカードを替える</summary>
		public void Change(CardObject[] cards)
		{
			_objects = cards.Select(card => card.CardObj).ToArray();
		}

		/// <summary>すぐに目標の位置に置く</summary>
		public void Immediate()
		{
			for (int i = 0; i < _objects.Length; i++)
			{
				_objects[i].transform.localPosition = GetTargetPosition(i);
			}
		}

		private Vector3 GetTargetPosition(int index)
		{
			// Example with 8 columns and 130x180 cells: index 10 is column 2, row 1, so the target
			// is Offset + (260, -180, 0).
			int column = index % _columnNum;
			int row = index / _columnNum;
			return Offset + new Vector3(column * _cellSize.x, -row * _cellSize.y, 0f);
		}

		private void Update()
		{
			for (int i = 0; i < _objects.Length; i++)
			{
				if (_objects[i] == null)
				{
					continue;
				}
				Transform t = _objects[i].transform;
				// Speed is not scaled by frame time, so each frame closes the same fraction of the
				// remaining distance.
				t.localPosition = Vector3.Lerp(t.localPosition, GetTargetPosition(i), Speed);
			}
		}
	}
}
