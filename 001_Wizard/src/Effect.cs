/*
 * Plays a reusable effect object: Init stores the object that plays and collects its particle
 * systems, including inactive ones. Play shows the object, restarts the particles and plays its
 * sound source when a sound path is set. While on, Update moves it onto the chased object and
 * turns it toward the look-at target. Stop clears the particles, drops the targets through Off and
 * hides the object. Init has to come first, because the other methods use the stored object.
 */
using UnityEngine;

/// <summary>
/// EffectMgrが使い回すエフェクト1つ。再生中(On)かどうか、追従する対象、
/// 向きを合わせる対象を持ち、パーティクルが終わると再生中でなくなる。
/// </summary>
public class Effect : MonoBehaviour
{
	private EffectMgr.EffectType _type = EffectMgr.EffectType.NONE;
	private GameObject _gameObjIns;
	private GameObject _chaseObj;
	private GameObject _lookAtObj;
	private Camera _lookAtCamera;
	private string _sePath;
	private bool _isOn;
	/// <summary>
	/// Empty until Init, so the loops in IsPlay, Stop and FadeOut simply do nothing.
	/// </summary>
	private ParticleSystem[] _particles = new ParticleSystem[0];

	/// <summary>objをエフェクトの実体として初期化する</summary>
	public void Init(EffectMgr.EffectType type, GameObject obj, string sePath)
	{
		_type = type;
		_gameObjIns = obj;
		_sePath = sePath;
		_particles = obj.GetComponentsInChildren<ParticleSystem>(true);
	}

	/// <summary>isInstanceなら自身のオブジェクトを実体として初期化する</summary>
	public void Init(EffectMgr.EffectType type, bool isInstance, string sePath)
	{
		// Without isInstance, a new empty object named after the type plays instead, and it has no
		// particle systems.
		Init(type, isInstance ? gameObject : new GameObject(type.ToString()), sePath);
	}

	public EffectMgr.EffectType GetEffectType()
	{
		return _type;
	}

	public GameObject GetGameObjIns()
	{
		return _gameObjIns;
	}

	public GameObject GetChaseObjIns()
	{
		return _chaseObj;
	}

	public bool IsOn()
	{
		return _isOn;
	}

	/// <summary>パーティクルがまだ出ているか</summary>
	public bool IsPlay()
	{
		if (!_isOn)
		{
			return false;
		}
		foreach (ParticleSystem particle in _particles)
		{
			// True as soon as any system or its children still have live particles.
			if (particle != null && particle.IsAlive(true))
			{
				return true;
			}
		}
		return false;
	}

	public void Play()
	{
		_isOn = true;
		_gameObjIns.SetActive(true);
		foreach (ParticleSystem particle in _particles)
		{
			// Clearing before playing restarts an effect that is still showing old particles.
			particle.Clear();
			particle.Play();
		}
		// The path itself is not read here; it only decides whether the object's sound source
		// plays.
		if (!string.IsNullOrEmpty(_sePath))
		{
			CriAtomSource source = _gameObjIns.GetComponent<CriAtomSource>();
			if (source != null)
			{
				source.Play();
			}
		}
	}

	public void Play(Vector3 pos, Quaternion rot)
	{
		_gameObjIns.transform.position = pos;
		_gameObjIns.transform.rotation = rot;
		Play();
	}

	/// <summary>posに出す。parentがあればその子にする</summary>
	public void Play(Vector3 pos, GameObject parent)
	{
		// With a null parent the current parent is kept. The position is set in world space.
		if (parent != null)
		{
			_gameObjIns.transform.parent = parent.transform;
		}
		_gameObjIns.transform.position = pos;
		Play();
	}

	public void Play(float x, float y, float z)
	{
		Play(new Vector3(x, y, z), (GameObject)null);
	}

	/// <summary>objに追従して再生する</summary>
	public void PlayBuff(GameObject obj)
	{
		_chaseObj = obj;
		Play(obj.transform.position, (GameObject)null);
	}

	public void StopBuff()
	{
		_chaseObj = null;
		Stop();
	}

	/// <summary>fromの位置でtoの方を向いて再生する</summary>
	public void StartLookAtEffect(GameObject from, GameObject to)
	{
		_chaseObj = from;
		_lookAtObj = to;
		Play(from.transform.position, (GameObject)null);
		LookAt();
	}

	public void StartLookAtCameraEffect(GameObject from, Camera camera)
	{
		_chaseObj = from;
		_lookAtCamera = camera;
		Play(from.transform.position, (GameObject)null);
		LookAt();
	}

	private void LookAt()
	{
		// The object target takes priority over the camera.
		Transform target = _lookAtObj != null ? _lookAtObj.transform : (_lookAtCamera != null ? _lookAtCamera.transform : null);
		if (target != null)
		{
			_gameObjIns.transform.LookAt(target);
		}
	}

	public void Stop()
	{
		foreach (ParticleSystem particle in _particles)
		{
			particle.Stop();
			particle.Clear();
		}
		// Off drops the chase target, so Update stops moving the object.
		Off();
		_gameObjIns.SetActive(false);
	}

	public void Off()
	{
		_isOn = false;
		_chaseObj = null;
		_lookAtObj = null;
		_lookAtCamera = null;
	}

	/// <summary>表示を戻してから再生に入る</summary>
	public void FadeIn()
	{
		_gameObjIns.SetActive(true);
	}

	/// <summary>放出を止め、出ているパーティクルが消えたら終わる</summary>
	public void FadeOut()
	{
		// Off is not called, so IsOn stays true while IsPlay turns false once the last particles
		// die.
		foreach (ParticleSystem particle in _particles)
		{
			particle.Stop();
		}
	}

	/// <summary>パーティクルの開始色を変える</summary>
	public void ChangeParticleColor(Color color)
	{
		foreach (ParticleSystem particle in _particles)
		{
			ParticleSystem.MainModule main = particle.main;
			// The main module writes through to the particle system, so assigning on this local
			// copy is enough.
			main.startColor = color;
		}
	}

	private void Update()
	{
		if (!_isOn)
		{
			return;
		}
		// Each frame the effect follows the chased object's position and turns toward its target
		// again.
		if (_chaseObj != null)
		{
			_gameObjIns.transform.position = _chaseObj.transform.position;
			LookAt();
		}
	}
}
