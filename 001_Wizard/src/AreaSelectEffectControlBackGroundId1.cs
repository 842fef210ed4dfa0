/*
 * Switches between a red and a blue effect root on the area select background as the selected
 * chapter changes, and fades the child particles' simulation speed in or out over one second.
 * Awake hides the red root, which matches _isTreeBlue starting true. OnChangeSelectChapter picks
 * the colour and whether particles run. CheckParticleActive restarts the fade timer when that
 * choice changes, and Update applies the fade each frame.
 */
using System;
using UnityEngine;

/// <summary>
/// 塔の赤いやつと青いやつの制御
/// </summary>
public class AreaSelectEffectControlBackGroundId1 : AreaSelectEffectControlBase
{
	[SerializeField]
	private GameObject _treeRedRoot;

	[SerializeField]
	private GameObject _treeBlueRoot;

	private ParticleSystem[] _allParticle;

	/// <summary>
	/// この章のパーティクルを停止させる
	/// </summary>
	private const int PARTICLE_STOP_CHAPTER = 12;

	private const int YUAN_RED_CHANGE_CHAPTER = 5;

	/// <summary>
	/// 停止・再生するのにかかる時間
	/// </summary>
	private const float EFFECT_STOP_TIME = 1f;

	// Use this for initialization
	private void Awake()
	{
		_treeRedRoot.SetActive(false);
		_allParticle = GetComponentsInChildren<ParticleSystem>();
	}

	private bool _isTreeBlue = true;

	public override void OnChangeSelectChapter(AreaSelectBG areaSelectBG, StorySectionData sectionData, AreaSelectUI.ChapterData chapterData)
	{
		base.OnChangeSelectChapter(areaSelectBG, sectionData, chapterData);

		// ID1章専用の背景がない場合通常の背景変更に任せる
		if (!sectionData.IsExistExtraBackGround())
		{
			// Sections without the extra background react only when the selected story class is 8,
			// turning red from chapter 5 on. Particle state is left untouched in that case.
			if (AreaSelectUI.SelectStoryClassId == 8)
			{
				OnChangeSelectChapterYuan(areaSelectBG, sectionData, chapterData);
			}
			return;
		}

		// 背景を変える
		bool isBlue = chapterData.ChapterID < 11;
		SetEffectColorIsBlue(areaSelectBG, isBlue);

		// パーティクルを操作
		_isEnableParticleUpdate = true;
		_isActiveParticle = chapterData.ChapterID != PARTICLE_STOP_CHAPTER;
		CheckParticleActive();
	}

	private void SetEffectColorIsBlue(AreaSelectBG areaSelectBG, bool isBlue)
	{
		// 変更後の色が違う場合にのみエフェクトの切り替えを行う
		if (_isTreeBlue != isBlue)
		{
			_isTreeBlue = isBlue;
			_treeBlueRoot.SetActive(isBlue);
			_treeRedRoot.SetActive(!isBlue);

			// 完全に作成されている時だけ切り替え音を鳴らす
			if (IsSetupEnd)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_TREE_EFFECT);
			}
		}
		// The background texture is set on every call, even when the colour did not change.
		areaSelectBG.SetWazawaiExtraTexture(isBlue);
	}

	private void OnChangeSelectChapterYuan(AreaSelectBG areaSelectBG, StorySectionData sectionData, AreaSelectUI.ChapterData chapterData)
	{
		bool isBlue = chapterData.ChapterID < YUAN_RED_CHANGE_CHAPTER;

		SetEffectColorIsBlue(areaSelectBG, isBlue);
	}

	public override void SetActiveBGEffect(bool effect)
	{
		base.SetActiveBGEffect(effect);

		CheckParticleActive();
	}

	private bool _isEnableParticleUpdate;

	private bool _isActiveParticle;

	private bool _isActiveParticleOld;

	private void CheckParticleActive()
	{
		// Restarting the timer only on a change keeps a repeated call from restarting a fade
		// already in progress.
		if (_isActiveParticle != _isActiveParticleOld)
		{
			_particleStopTimer = 0;
			_isActiveParticleOld = _isActiveParticle;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		UpdateParticleSpeed();
	}

	private float _particleStopTimer;

	private float _particleTimerBefore;

	private void UpdateParticleSpeed()
	{
		if (!_isEnableParticleUpdate)
		{
			return;
		}

		// The timer is clamped at one second, so speed settles at exactly 1 or 0. Example: 0.25 s
		// after particles are turned off, speed is 1 - 0.25 = 0.75.
		_particleStopTimer += Time.deltaTime;
		_particleStopTimer = Math.Min(_particleStopTimer, EFFECT_STOP_TIME);

		// 前回のタイム取得から取得経過していない場合は何もしない
		if (_particleStopTimer == _particleTimerBefore)
		{
			return;
		}

		// スピードは0-1の間で入ってくる
		float speed = _particleStopTimer / EFFECT_STOP_TIME;

		// 停止状態だった場合は逆に動かす
		if (!_isActiveParticle)
		{
			speed = 1 - speed;
		}
		SetParticleSpeed(speed);
	}

	private void SetParticleSpeed(float speed)
	{
		foreach (ParticleSystem particle in _allParticle)
		{
			ParticleSystem.MainModule main = particle.main;
			main.simulationSpeed = speed;
		}
	}
}
