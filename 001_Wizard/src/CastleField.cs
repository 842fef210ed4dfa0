/*
 * Builds and animates a castle battle field on top of BackGroundBase. BattleFieldBuild waits for
 * the scene object at _str3DFieldPath, then fills shared dictionaries of child objects, animators
 * and particle systems under short keys. The opening, gimmick, shake and random-idle routines look
 * those keys up, so they rely on the build callback having run, which ends by setting IsLoadDone.
 * _gimicCntDictionary["FieldGimic1"] works as a busy flag between the gimmick and shake routines,
 * so the coffin and sword are not sent Shake while the gimmick runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CastleField : BackGroundBase
{
	public CastleField (int bgmId) : base (bgmId)
	{
	}
	
	/// <summary>
	/// Fixed at 2, the same number carried by the effect types picked in StartFieldSetEffect and
	/// StartFieldTapEffect.
	/// </summary>
	public override int FieldId { get { return 2; } }

	/// <summary>
	/// The setup runs as a callback handed to ObjectChecker with 0.5 and the field path, inside a
	/// coroutine started on the BattleCoroutine singleton, so this method returns before any
	/// dictionary is filled.
	/// </summary>
	protected override void BattleFieldBuild()
	{
		// Field情報
		BattleCoroutine.GetInstance ().StartCoroutine (BackGroundBase.ObjectChecker (0.5f, _str3DFieldPath, () => 
		{
			// 3dフィールド
			Field = GameObject.Find(_str3DFieldPath);

			// Reparenting under the game manager object ties the field to that hierarchy, so it
			// goes away when that object is destroyed.
			Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

			// RunFieldGimic reads entries 0, 1, 2, 4, 5 and 6 of this list, so it must hold at
			// least seven clips.
			GimicAudioList = Field.GetComponent<AudioList> ().GimicAudioList;

			_fieldModel = Field.transform.Find("md_bf_ocsl_root").gameObject;

	        _fieldParticles = _fieldModel.transform.Find("Particles02").gameObject;
	        // The particle root is keyed by its own object name, unlike the short keys used for
	        // the other entries.
	        _fieldObjDictionary.Add(_fieldParticles.name, _fieldParticles);

			// Each named child must exist under the root: Transform.Find returns null for a
			// missing child, and reading .gameObject then throws; Add also throws on a repeated
			// key.
			_fieldObjDictionary.Add("coffin", _fieldModel.transform.Find("md_bf_ocsl_01_coffin").gameObject);
			_fieldObjDictionary.Add("sword", _fieldModel.transform.Find("md_bf_ocsl_01_sword").gameObject);

			_fieldObjDictionary.Add("tapestry_a", _fieldModel.transform.Find("md_bf_ocsl_01_tapestry_a").gameObject);
			_fieldObjDictionary.Add("tapestry_b", _fieldModel.transform.Find("md_bf_ocsl_01_tapestry_b").gameObject);

			_fieldObjDictionary.Add("chain_a", _fieldModel.transform.Find("md_bf_ocsl_01_chain_a").gameObject);
			_fieldObjDictionary.Add("chain_b", _fieldModel.transform.Find("md_bf_ocsl_01_chain_b").gameObject);
			_fieldObjDictionary.Add("chain_c", _fieldModel.transform.Find("md_bf_ocsl_01_chain_c").gameObject);
			_fieldObjDictionary.Add("chain_d", _fieldModel.transform.Find("md_bf_ocsl_01_chain_d").gameObject);
			_fieldObjDictionary.Add("chain_e", _fieldModel.transform.Find("md_bf_ocsl_01_chain_e").gameObject);

			_fieldObjDictionary.Add("grate", _fieldModel.transform.Find("md_bf_ocsl_01_grate").gameObject);

			// The animators come from the same objects and are stored under the same keys, so
			// later SetTrigger and speed calls need an Animator on each of them.
			m_FieldAnimatorDictionary.Add("coffin", _fieldObjDictionary["coffin"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("sword", _fieldObjDictionary["sword"].GetComponent<Animator>());

			m_FieldAnimatorDictionary.Add("tapestry_a", _fieldObjDictionary["tapestry_a"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("tapestry_b", _fieldObjDictionary["tapestry_b"].GetComponent<Animator>());

			m_FieldAnimatorDictionary.Add("chain_a", _fieldObjDictionary["chain_a"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("chain_b", _fieldObjDictionary["chain_b"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("chain_c", _fieldObjDictionary["chain_c"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("chain_d", _fieldObjDictionary["chain_d"].GetComponent<Animator>());
			m_FieldAnimatorDictionary.Add("chain_e", _fieldObjDictionary["chain_e"].GetComponent<Animator>());

			m_FieldAnimatorDictionary.Add("grate", _fieldObjDictionary["grate"].GetComponent<Animator>());

			// All particle systems are children of Particles02; the opening uses "opening", "fog"
			// and "candle", the gimmick uses the coffin entries.
			_fieldParticleSystemDictionary.Add("opening", _fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("coffin_open", _fieldParticles.transform.Find("coffin_open").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("coffin_close", _fieldParticles.transform.Find("coffin_close").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("coffin_gimic_1", _fieldParticles.transform.Find("coffin_gimic_1").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("coffin_gimic_2", _fieldParticles.transform.Find("coffin_gimic_2").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("fog", _fieldParticles.transform.Find("fog").GetComponent<ParticleSystem>());
			_fieldParticleSystemDictionary.Add("candle", _fieldParticles.transform.Find("candle").GetComponent<ParticleSystem>());

			// エフェクトにシェーダー設定する
			var effectList = new List<string>(_fieldObjDictionary.Keys);
			// Copies every stored object, the Particles02 root included, into a list for the
			// shader call, in the dictionary's key order.
			var effectObjList = new List<GameObject>();
			for (int i = 0; i < _fieldObjDictionary.Count; i++)
			{
				effectObjList.Add(_fieldObjDictionary[effectList[i]]);
			}
			// SetShaderGlobalColorBG is found and IsLoadDone is set only when the effect manager
			// invokes this callback, so readiness is signalled after the shaders are applied.
			GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectObjList, () => {
				// 擬似ライト
				SetShaderGlobalColorBG = Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
				// ロード
				IsLoadDone = true;
			}, true, true);
		}));
	}

	public override void StartFieldSetEffect(Vector3 pos)
	{
		// フィールドセットエフェクト
		GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_SET_2, pos);
	}

	public override void StartFieldTapEffect(int areaId, Vector3 pos)
   	{
		// The base handling runs first, then this field's own tap effect plays at the same
		// position.
		base.StartFieldTapEffect(areaId, pos);

		// フィールドタップエフェクト
		GameMgr.GetIns().GetEffectMgr().Start( EffectMgr.EffectType.CMN_FIELD_TAP_2_1 , pos);
	}

	/// 登場演出
    protected override IEnumerator RunFieldOpening()
    {
		// 登場SE
        GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + _str3DFieldNo + "_appear_1", "se_field_" + _str3DFieldNo);

		// 布の設定
		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		// With the line above, each cloth gets a speed of 0.4 to 0.6 (Random.value 0.5 gives 0.5),
		// so the two tapestries sway out of step.
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;

		// イントロ登場演出
		_fieldParticleSystemDictionary["opening"].Play();

		// パーティクルを非表示
		_fieldParticleSystemDictionary["fog"].gameObject.SetActive(false);
		// Both particle groups start hidden; the candle reappears at 0.6 s and the fog at 2.0 s.
		_fieldParticleSystemDictionary["candle"].gameObject.SetActive(false);

		// 次回アニメーションロード
		m_RandomActionTime = 20.0f;

        // The camera is placed on the first Bezier control point, so the path starts where the
        // camera already is.
        _battleCamera.Camera.transform.localPosition = new Vector3(2550.0f, -830.0f, -200.0f);
        _battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3(-19.0f, -90.0f, 90.0f));

		// 移動
		Vector3[] path = MotionUtils.GetBezierQuad(new Vector3(2550.0f, -830.0f, -200.0f), new Vector3(840.0f, -250.0f, -200.0f), new Vector3(-240.0f, -190.0f, -70.0f), 10);
		// The move lasts 2.0 s; the rotation below waits 1.0 s and lasts 1.0 s, so both finish
		// together at 2.0 s.
		iTween.MoveTo(_battleCamera.Camera.gameObject, 
			iTween.Hash(
				"path",path,
				"movetopath",false,
				"time",2.0f,
				"islocal",true,
				"easetype", iTween.EaseType.easeInOutQuad
			)
		);
		// 回転
		iTween.RotateTo(_battleCamera.Camera.gameObject,
			iTween.Hash(
				"rotation", new Vector3(-37.0f, -117.0f, 107.0f),
				"time", 1.0f,	// かかる時間
				"delay", 1.0f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutQuad
			)
		);
		// At 0.6 s into the flight the grate opens and the candles appear.
		yield return new WaitForSeconds(0.6f);

		// 格子窓開く
		m_FieldAnimatorDictionary["grate"].SetTrigger("Open");

		// パーティクルを表示
		_fieldParticleSystemDictionary["candle"].gameObject.SetActive(true);

		// 0.6 + 1.4 = 2.0 s, when the first move and turn end and the return to the battle pose
		// begins.
		yield return new WaitForSeconds(1.4f);

		// カメラアウト演出SE
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CAMERA_ZOOM_OUT);

		// 格子窓閉じる
		m_FieldAnimatorDictionary["grate"].SetTrigger("Close");

		// パーティクルを表示
		_fieldParticleSystemDictionary["fog"].gameObject.SetActive(true);

		// 移動
		iTween.MoveTo(_battleCamera.Camera.gameObject, 
			iTween.Hash(
				"position", _battleCamera.BattleCameraPos,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutExpo
			)
		);
		// 回転
		iTween.RotateTo(_battleCamera.Camera.gameObject, 
			iTween.Hash(
				"rotation", _battleCamera.BattleCameraRot,	// カメラ角度
				"time", 2.0f,	// かかる時間
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutExpo
			)
		);

		// The coroutine ends here while the 2-second return tweens are still running, so a caller
		// waiting on it resumes before the camera settles.
		yield return new WaitForSeconds(0.0f);
	}

	/// ギミック演出
	protected override IEnumerator RunFieldGimic(GameObject obj)
	{
		// Only the "FieldGimic1" tag is handled; any other tag ends the coroutine without effect.
		switch(obj.tag)
		{
			case "FieldGimic1" :

				// 既に起動中ならスキップ
				if (_gimicCntDictionary[obj.tag] != 0)
				{
					// A nonzero count means a run is in progress; it is set to 1 below and reset
					// to 0 at the end.
					yield break;
				}

				// ギミック実行回数
				_gimicCntDictionary[obj.tag] += 1;

				// ランダム取得
				int rnd = UnityEngine.Random.Range(1, 3);

				GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_" + _str3DFieldNo + "_gim_" + rnd, "se_field_" + _str3DFieldNo);
				// Branch 1 opens the coffin and sword and closes them again, for a total wait of
				// 1.5 + 2.5 + 1 + 1 + 1 = 7 s.
				if(rnd == 1)
				{
					// SE再生
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[0], "se_field_" + _str3DFieldNo);
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[1], "se_field_" + _str3DFieldNo);
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[2], "se_field_" + _str3DFieldNo);

					// ギミック演出
					m_FieldAnimatorDictionary["coffin"].SetTrigger("Open");
					m_FieldAnimatorDictionary["sword"].SetTrigger("Open");

					// ギミック演出
					_fieldParticleSystemDictionary["coffin_open"].Play();

					// 1.5 s after opening, the second burst plays, then the coffin closes 2.5 s
					// later.
					yield return new WaitForSeconds(1.5f);

					// ギミック演出
					_fieldParticleSystemDictionary["coffin_gimic_1"].Play();

					yield return new WaitForSeconds(2.5f);

					// SE再生
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[4], "se_field_" + _str3DFieldNo);

					// ギミック演出
					m_FieldAnimatorDictionary["coffin"].SetTrigger("Close");

					yield return new WaitForSeconds(1.0f);

					// ギミック演出
					m_FieldAnimatorDictionary["sword"].SetTrigger("Close");

					yield return new WaitForSeconds(1.0f);

					// SE再生
					GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[6], "se_field_" + _str3DFieldNo);

					// ギミック演出
					_fieldParticleSystemDictionary["coffin_close"].Play();

					yield return new WaitForSeconds(1.0f);

				}
				else if(rnd == 2)
				{
					// ギミック演出
					m_FieldAnimatorDictionary["coffin"].SetTrigger("Act");
					m_FieldAnimatorDictionary["sword"].SetTrigger("Act");

					// 余韻
					yield return new WaitForSeconds(0.5f);
				}


				// SE再生
				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(GimicAudioList[5], "se_field_" + _str3DFieldNo);

				// Clearing the flag after either branch lets the next tap start a run and lets
				// RunFieldShake shake the coffin again.
				_gimicCntDictionary[obj.tag] = 0;

				break;
		}
	}

	/// 震え演出
	protected override IEnumerator RunFieldShake()
	{
		// Each chain gets its own speed of 0.8 to 1.2 before Shake, so the chains swing out of
		// step.
		m_FieldAnimatorDictionary["chain_a"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["chain_b"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["chain_c"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["chain_d"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["chain_e"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["chain_a"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["chain_b"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["chain_c"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["chain_d"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["chain_e"].SetTrigger("Shake");

		// The tapestries shake at twice their idle speed range.
		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.8f + UnityEngine.Random.value * 0.4f;
		m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("Shake");
		m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("Shake");

		// 再生中は再生しない
		if (_gimicCntDictionary["FieldGimic1"] == 0)
		{
			// Skipped while the gimmick runs, so a Shake trigger does not cut into its Open/Close
			// animations.
			m_FieldAnimatorDictionary["coffin"].SetTrigger("Shake");
			m_FieldAnimatorDictionary["sword"].SetTrigger("Shake");
		}

		// After 3 s the tapestries go back to the idle 0.4 to 0.6 range used by the opening.
		yield return new WaitForSeconds(3.0f);

		m_FieldAnimatorDictionary["tapestry_a"].speed = 0.4f + UnityEngine.Random.value * 0.2f;
		m_FieldAnimatorDictionary["tapestry_b"].speed = 0.4f + UnityEngine.Random.value * 0.2f;

		yield return new WaitForSeconds(0.0f);
	}

	/// ランダムアニメーション
	public override void UpdateFieldRandom()
	{
		// 時間操作
		if(IsFieldRandom)
		{
			// Counts down by frame time; the opening sets the first interval to 20 s.
			m_RandomActionTime -= Time.deltaTime;
			// On expiry both tapestries play their random loop and the next interval is 20 to 40 s
			// (Random.value 0.25 gives 25 s); time overshooting zero is not carried over.
			if(m_RandomActionTime <= 0.0f)
			{
				// ランダムアニメーション
				m_FieldAnimatorDictionary["tapestry_a"].SetTrigger("LoopRandom");
				m_FieldAnimatorDictionary["tapestry_b"].SetTrigger("LoopRandom");

				// 次回アニメーションロード
				m_RandomActionTime = UnityEngine.Random.value * 20.0f + 20.0f;
			}
		}
	}
}
