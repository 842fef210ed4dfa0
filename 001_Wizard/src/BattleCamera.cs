/*
 * Holds the field camera and a child cut-in camera, adding either if unset. Awake records the
 * field camera's starting local position and rotation, and the shake and shake-stop effects work
 * around that saved position.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// バトルのカメラ。3Dフィールドを映すカメラとカットイン用のカメラを持ち、
/// 揺れの演出と、元の位置・向きへの戻しを行う。
/// </summary>
public class BattleCamera : MonoBehaviour
{
	[SerializeField] private Camera _camera;
	public Camera m_CutInCamera;

	/// <summary>フィールドを映すカメラ</summary>
	public Camera Camera
	{
		get { return _camera; }
	}

	/// <summary>バトル開始時のカメラの位置(ローカル)</summary>
	public Vector3 BattleCameraPos { get; private set; }

	/// <summary>バトル開始時のカメラの向き(ローカル、オイラー角)</summary>
	public Vector3 BattleCameraRot { get; private set; }

	private void Awake()
	{
		if (_camera == null)
		{
			// A missing serialized camera is added to this same object, so _camera is never null
			// after Awake.
			_camera = NGUITools.AddMissingComponent<Camera>(gameObject);
		}
		if (m_CutInCamera == null)
		{
			GameObject cutIn = new GameObject("CutInCamera");
			cutIn.transform.parent = transform;
			m_CutInCamera = cutIn.AddComponent<Camera>();
		}
		// The pose is recorded after both cameras exist and before any shake, so ShakeComplete can
		// return to it.
		BattleCameraPos = _camera.transform.localPosition;
		BattleCameraRot = _camera.transform.localEulerAngles;
	}

	/// <summary>delay秒後からtime秒間、amountの幅でカメラを揺らす演出</summary>
	public VfxBase ShakeCamera(Vector3 amount, float time, float delay = 0f)
	{
		return InstantVfx.Create(() =>
		{
			// "islocal" makes iTween shake around the camera's local position.
			iTween.ShakePosition(_camera.gameObject, iTween.Hash("amount", amount, "time", time, "delay", delay, "islocal", true));
		});
	}

	/// <summary>揺れを止めてカメラを元の位置に戻す演出</summary>
	public VfxBase ShakeComplete()
	{
		return InstantVfx.Create(() =>
		{
			// iTween is stopped before the reset, so a running shake cannot move the camera after
			// it is put back.
			iTween.Stop(_camera.gameObject);
			_camera.transform.localPosition = BattleCameraPos;
		});
	}
}
