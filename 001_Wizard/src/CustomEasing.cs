/*
 * Each GetCurVal call adds the elapsed time to an internal clock clamped at the duration, turns it
 * into a rate from 0 to 1 and maps that rate through the curve onto the from-to range; a zero
 * duration gives rate 1 at once.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// fromからtoへduration秒かけて、種類(eType)の曲線で動く値。GetCurValで時間を進めて今の値を得る
	/// </summary>
	public class CustomEasing
	{
		public enum eType
		{
			outQuad,
		}

		private readonly eType _type;
		private readonly float _from;
		private readonly float _to;
		private readonly float _duration;
		private float _time;

		public CustomEasing(eType type, float from, float to, float duration)
		{
			_type = type;
			_from = from;
			_to = to;
			_duration = duration;
		}

		/// <summary>まだ終わりまで進んでいないか</summary>
		public bool IsMoving
		{
			get { return _time < _duration; }
		}

		/// <summary>deltaTime秒進めた値。isReverseなら曲線を逆にたどり、toからfromへ動く</summary>
		public float GetCurVal(float deltaTime, bool isReverse)
		{
			_time = Mathf.Min(_time + deltaTime, _duration);
			float rate = _duration > 0f ? _time / _duration : 1f;
			float eased = Ease(isReverse ? 1f - rate : rate);
			return _from + (_to - _from) * eased;
		}

		private float Ease(float rate)
		{
			switch (_type)
			{
				default:
					// The curve is 1-(1-r)^2: r = 0.5 gives 0.75.
					return 1f - (1f - rate) * (1f - rate);
			}
		}
	}
}
