/*
 * Computes motion values for effects: evenly spaced points on quadratic and cubic Bézier curves,
 * the angle from one point to another, the unit vector for an angle in the xy plane, a decimal
 * digit count and eased progress. It also sets a layer or a particle start color across an object
 * and its children. The methods share no state and work only from their arguments. Angles are in
 * degrees counterclockwise from the x axis, so GetPositionByAngle(GetAim(a, b)) points from a
 * toward b.
 */
using System;
using UnityEngine;

/// <summary>
/// 演出用の計算(ベジェ曲線、角度、イージング)と、オブジェクトへの一括設定。
/// </summary>
public static class MotionUtils
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInExpo,
	}

	private const int DEFAULT_DIVIDE = 10;

	/// <summary>2次ベジェ曲線をdivide等分した点(両端を含むdivide+1個)</summary>
	public static Vector3[] GetBezierQuad(Vector3 p0, Vector3 p1, Vector3 p2, int divide = DEFAULT_DIVIDE)
	{
		var points = new Vector3[divide + 1];
		for (int i = 0; i <= divide; i++)
		{
			// With divide 10, t steps 0, 0.1 … 1, giving 11 points that start at p0 and end on the
			// last control point.
			float t = (float)i / divide;
			float u = 1f - t;
			points[i] = p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
		}
		return points;
	}

	/// <summary>3次ベジェ曲線をdivide等分した点(両端を含むdivide+1個)</summary>
	public static Vector3[] GetBezierCubic(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int divide = DEFAULT_DIVIDE)
	{
		var points = new Vector3[divide + 1];
		for (int i = 0; i <= divide; i++)
		{
			float t = (float)i / divide;
			float u = 1f - t;
			points[i] = p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
		}
		return points;
	}

	/// <summary>fromからtoへの向きの角度(度、x軸から反時計回り)</summary>
	public static float GetAim(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}

	/// <summary>角度(度)の向きの長さ1のベクトル(xy平面)</summary>
	public static Vector3 GetPositionByAngle(float angle)
	{
		float rad = angle * Mathf.PI / 180f;
		return new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f);
	}

	/// <summary>10進の桁数(0は1桁、符号は数えない)</summary>
	public static int GetDigit(int value)
	{
		// Widening to long before Abs keeps int.MinValue from overflowing; -2147483648 gives 10.
		return Math.Abs((long)value).ToString().Length;
	}

	/// <summary>0〜1の進み具合tをイージングした値</summary>
	public static float GetEase(float t, EaseType type)
	{
		t = Mathf.Clamp01(t);
		switch (type)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				// This equals 2t − t², so t = 0.5 gives 0.75.
				return -t * (t - 2f);
			case EaseType.easeInExpo:
				// The formula alone would give 2^-10 at t = 0, so 0 is returned exactly; t = 0.5
				// gives 2^-5 = 0.03125.
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			default:
				return t;
		}
	}

	/// <summary>objと全ての子のレイヤーを設定する</summary>
	public static void SetLayerAll(GameObject obj, int layer)
	{
		obj.layer = layer;
		// The true argument includes inactive children, and the result also holds obj's own
		// Transform.
		foreach (Transform child in obj.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layer;
		}
	}

	/// <summary>root以下の全てのパーティクルの開始色を変え、それぞれにonEachを呼ぶ</summary>
	public static void ChangeParticleSystemColor(GameObject root, Color color, Action<ParticleSystem> onEach = null)
	{
		foreach (ParticleSystem particle in root.GetComponentsInChildren<ParticleSystem>(true))
		{
			// MainModule is a struct, but writes through it reach the particle system, so it needs
			// no reassignment.
			ParticleSystem.MainModule main = particle.main;
			main.startColor = color;
			if (onEach != null)
			{
				onEach(particle);
			}
		}
	}
}
