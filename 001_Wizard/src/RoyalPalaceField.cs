/*
 * Runs the royal palace battle field, with field id 4. The build coroutine looks up the model,
 * registers the animated props and particles under string keys, and sets IsLoadDone after shader
 * setup. The opening, gimic, shake and random-update routines then drive those same keys. "armor",
 * "chandelier", "tapestry_a" and "tapestry_b" must all be present before any of them runs. The
 * opening also primes m_RandomActionTime, which UpdateFieldRandom counts down each frame to fire
 * idle tapestry motion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoyalPalaceField : BackGroundBase
{
	public RoyalPalaceField(int bgmId) : base(bgmId)
	{
	}

	public override int FieldId
	{
		get
		{
			return 4;
		}
	}

	protected override void BattleFieldBuild()
	{
		BattleCoroutine.GetInstance().StartCoroutine(BackGroundBase.ObjectChecker(0.5f, this._str3DFieldPath, delegate ()
		{
			this.Field = GameObject.Find(this._str3DFieldPath);
			this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
			this.GimicAudioList = this.Field.GetComponent<AudioList>().GimicAudioList;
			this._fieldModel = this.Field.transform.Find("md_bf_plce_root").gameObject;
			this._fieldParticles = this._fieldModel.transform.Find("Particles04").gameObject;
			// The particle root is stored under its own name, so it is also passed to the shader
			// setup below.
			this._fieldObjDictionary.Add(this._fieldParticles.name, this._fieldParticles);
			this._fieldObjDictionary.Add("chandelier", this._fieldModel.transform.Find("md_bf_plce_01_chandelier").gameObject);
			this._fieldObjDictionary.Add("armor", this._fieldModel.transform.Find("md_bf_plce_01_armor").gameObject);
			this._fieldObjDictionary.Add("tapestry_a", this._fieldModel.transform.Find("md_bf_plce_01_tapestry_a").gameObject);
			this._fieldObjDictionary.Add("tapestry_b", this._fieldModel.transform.Find("md_bf_plce_01_tapestry_b").gameObject);
			// Animators share the object keys. Opening, gimic, shake and random updates index them
			// directly, so renaming a key here breaks those lookups.
			this.m_FieldAnimatorDictionary.Add("armor", this._fieldObjDictionary["armor"].GetComponent<Animator>());
			this.m_FieldAnimatorDictionary.Add("chandelier", this._fieldObjDictionary["chandelier"].GetComponent<Animator>());
			this.m_FieldAnimatorDictionary.Add("tapestry_a", this._fieldObjDictionary["tapestry_a"].GetComponent<Animator>());
			this.m_FieldAnimatorDictionary.Add("tapestry_b", this._fieldObjDictionary["tapestry_b"].GetComponent<Animator>());
			this._fieldParticleSystemDictionary.Add("armor_threat", this._fieldParticles.transform.Find("armor_threat").GetComponent<ParticleSystem>());
			this._fieldParticleSystemDictionary.Add("armor_demo", this._fieldParticles.transform.Find("armor_demo").GetComponent<ParticleSystem>());
			List<string> list = new List<string>(this._fieldObjDictionary.Keys);
			List<GameObject> list2 = new List<GameObject>();
			for (int i = 0; i < this._fieldObjDictionary.Count; i++)
			{
				list2.Add(this._fieldObjDictionary[list[i]]);
			}
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(list2, delegate()
			{
				this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// Set only after the shader callback, so a load is done only when every lookup
				// above has succeeded.
				this.IsLoadDone = true;
			}, true, true);
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_4, pos, null);
	}

	/// <summary>
	/// The base tap effect always plays. Areas 1 and 2 add their own palace effect, and any other
	/// area gets only the base one.
	/// </summary>
	public override void StartFieldTapEffect(int areaId, Vector3 pos)
	{
		base.StartFieldTapEffect(areaId, pos);
		switch (areaId)
		{
		case 1:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_4_1, pos, null);
			break;
		case 2:
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_4_2, pos, null);
			break;
		}
	}

	/// <summary>
	/// Timeline: sweep for 2 s, with the armor threat at 0.5 s. At 2 s comes the zoom-out sound and
	/// a 1 s move to a mid pose, then a 1 s move, delayed 1 s, to the battle pose. The coroutine
	/// ends at 2 s while the camera settles at 4 s.
	/// </summary>
	protected override IEnumerator RunFieldOpening()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_appear_1", this._str3DFieldNo), "se_field_" + this._str3DFieldNo, 0f, 0L);
		// Random.value lies in [0, 1], so idle tapestry speed is 0.4 to 0.6.
		this.m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		this.m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		// The first random tapestry action fires 20 seconds after the opening.
		this.m_RandomActionTime = 20f;
		this._battleCamera.Camera.transform.localPosition = new Vector3(-460f, 85f, -100f);
		this._battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-25f, -97f, 93f));
		iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"position",
			new Vector3(880f, -545f, -50f),
			"time",
			2f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInOutQuad
		}));
		// Target equals the start rotation set above, so only the position moves in this sweep.
		iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"rotation",
			new Vector3(-25f, -97f, 93f),
			"time",
			2f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInOutQuad
		}));
		yield return new WaitForSeconds(0.5f);
		this.m_FieldAnimatorDictionary["armor"].SetTrigger("Threat");
		this._fieldParticleSystemDictionary["armor_threat"].Play();
		yield return new WaitForSeconds(1.5f);
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);
		iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"position",
			new Vector3(240f, -250f, -400f),
			"time",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInExpo
		}));
		iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"rotation",
			new Vector3(-5f, -5f, 40f),
			"time",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInExpo
		}));
		// The 1 s delay starts this move as the mid-pose tween ends, reaching the battle pose 2 s
		// after this call.
		iTween.MoveTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"position",
			this._battleCamera.BattleCameraPos,
			"time",
			1f,
			"delay",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
		iTween.RotateTo(this._battleCamera.Camera.gameObject, iTween.Hash(new object[]
		{
			"rotation",
			this._battleCamera.BattleCameraRot,
			"time",
			1f,
			"delay",
			1f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutExpo
		}));
		// Returns while the final tweens still run, so the opening completes before the camera
		// arrives.
		yield return new WaitForSeconds(0f);
		yield break;
	}

	/// <summary>
	/// Reacts only to "FieldGimic1". The tag's counter acts as a busy flag, and the dictionary must
	/// already hold that key.
	/// </summary>
	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		string tag = obj.tag;
		if (tag != null)
		{
			if (tag == "FieldGimic1")
			{
				// Taps during a running action are ignored: the count goes from 0 to 1 here and
				// back to 0 after the wait.
				if (this._gimicCntDictionary[obj.tag] == 0)
				{
					IDictionary<string, int> gimicCntDictionary = this._gimicCntDictionary;
					string tag2 = obj.tag;
					string key = tag2;
					gimicCntDictionary[tag2] = gimicCntDictionary[key] + 1;
					// The integer Range excludes its max, giving 1 or 2. That number selects both
					// the sound name suffix and the animation. For example, 2 plays "Demo" and
					// keeps the flag set for 7.1 s.
					int rnd = UnityEngine.Random.Range(1, 3);
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(string.Format("se_field_{0}_gim_{1}", this._str3DFieldNo, rnd), "se_field_" + this._str3DFieldNo, 0f, 0L);
					switch (rnd)
					{
					case 1:
						this.m_FieldAnimatorDictionary["armor"].SetTrigger("Threat");
						this._fieldParticleSystemDictionary["armor_threat"].Play();
						yield return new WaitForSeconds(1f);
						break;
					case 2:
						this.m_FieldAnimatorDictionary["armor"].SetTrigger("Demo");
						this._fieldParticleSystemDictionary["armor_demo"].Play();
						yield return new WaitForSeconds(7.1f);
						break;
					}
					this._gimicCntDictionary[obj.tag] = 0;
				}
			}
		}
		yield return new WaitForSeconds(0f);
		yield break;
	}

	/// <summary>
	/// Shake raises tapestry speed to 0.8 to 1.2, double the idle range, for 3 s, then restores the
	/// idle range.
	/// </summary>
	protected override IEnumerator RunFieldShake()
	{
		this.m_FieldAnimatorDictionary["armor"].SetTrigger("Shake");
		this.m_FieldAnimatorDictionary["chandelier"].SetTrigger("Shake");
		this.m_FieldAnimatorDictionary["tapestry_a"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		this.m_FieldAnimatorDictionary["tapestry_b"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		this.m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("Shake");
		this.m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("Shake");
		yield return new WaitForSeconds(3f);
		this.m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		this.m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		yield return new WaitForSeconds(0f);
		yield break;
	}

	/// <summary>
	/// Per-frame countdown, active only while IsFieldRandom is true. At zero or below, both
	/// tapestries fire "LoopRandom" and the timer resets to 20 to 40 s. Any overshoot below zero is
	/// discarded.
	/// </summary>
	public override void UpdateFieldRandom()
	{
		if (this.IsFieldRandom)
		{
			this.m_RandomActionTime -= Time.deltaTime;
			if (this.m_RandomActionTime <= 0f)
			{
				this.m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("LoopRandom");
				this.m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("LoopRandom");
				this.m_RandomActionTime = UnityEngine.Random.value * 20f + 20f;
			}
		}
	}
}
