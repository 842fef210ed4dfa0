/*
 * Places and shows one effect prefab in a scenario, either at stored scenario coordinates or
 * following a CharaData. SetFollowTargetChara links position, layer and direction to a character
 * at once, while a direct SetPos, SetDir or SetLayer breaks only that one link. Following is not
 * automatic: UpdatePos, UpdateLayerFollow and UpdateDirFollow copy the character's current state
 * each time they are called. Hiding can fade the object out with iTween, which then hands
 * completion to the scenario UI root.
 */
using UnityEngine;

namespace Wizard.ScenarioData
{
	public class PrefabData
	{
		#region Fields



		private readonly ScenarioUI _scenarioUI;

		private readonly GameObject _gameObj;

		/// <summary>
		/// Chooses how UpdatePos converts coordinates and whether particle renderers are collected;
		/// the constructor always replaces this default.
		/// </summary>
		private ScenarioFormat.PREFAB_TYPE _type = ScenarioFormat.PREFAB_TYPE.MAX;

		/// <summary>
		/// Seconds that SetActive(false) fades over; zero or less hides at once.
		/// </summary>
		private float _fadeoutTime;

		private float _posX;

		private float _posY;

		private float _posZ;

		private float _posOffsetX;

		private float _posOffsetY;

		private float _posOffsetZ;

		private ScenarioFormat.DIR _dir;

		private float _scale = 1f;

		/// <summary>
		/// Set once a fade-out has started, so the next SetActive(true) first restores full alpha.
		/// </summary>
		private bool _isDidFadeout;

		private readonly ParticleSystemRenderer[] _rendererList;



		#endregion



		#region Properties



		public ScenarioFormat.CHARA_LAYER Layer
		{
			get;
			private set;
		}

		public CharaData PosFollowTargetChara
		{
			get;
			private set;
		}

		public CharaData LayerFollowTargetChara
		{
			get;
			private set;
		}

		public CharaData DirFollowTargetChara
		{
			get;
			private set;
		}



		#endregion



		#region Public Methods



		public PrefabData(ScenarioUI scenarioUI, string id, GameObject gameObj, ScenarioFormat.PREFAB_TYPE type, float fadeoutTime)
		{
			_scenarioUI = scenarioUI;
			_gameObj = gameObj;
			_type = type;
			_fadeoutTime = fadeoutTime;

			// 簡易的にUIのScaleに合わせる
			// NOTE:オフセットの計算を楽にするため
			Vector3 v = UIManager.GetInstance().UIManagerRoot.transform.localScale;
			// Example: a root scale of 0.5 gives a local scale of 2, and SetScale later multiplies
			// this value instead of replacing it.
			_gameObj.transform.localScale = new Vector3(1 / v.x, 1 / v.y, 1 / v.z);
			// The prefab stays hidden until SetActive(true).
			_gameObj.SetActive(false);
			if (type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト) {
				// Only character effects collect their renderers; SetLayerCommon skips this
				// array when it is null for other types.
				_rendererList = _gameObj.GetComponentsInChildren<ParticleSystemRenderer>(true);
			}

			// Forced so that the first placement happens even though the fields already hold zero.
			SetPos(0f, 0f, 0f, true);
			// Assigned directly, so particle sorting layers keep their authored value until a
			// different layer is set.
			Layer = ScenarioFormat.CHARA_LAYER.中間;
		}

		/// <summary>
		/// アクティブ状態の設定
		/// </summary>
		public void SetActive(bool active)
		{
			if (active) {
				_gameObj.SetActive(true);
				// The earlier fade left alpha at 0, so it is reset to 1 instantly.
				if (_isDidFadeout) {
					iTween.FadeTo(_gameObj, 1f, 0f);
					_isDidFadeout = false;
				}
			}else {
				if (_fadeoutTime > 0) {
					if (_gameObj.GetComponent<TweenColor>() == null) {
						_gameObj.AddComponent<TweenColor>();
					}
					// The object is left active here; when the fade ends, iTween sends
					// OnEndFadeoutPrefab with this object to the scenario UI root.
					iTween.FadeTo(_gameObj, iTween.Hash("alpha", 0f, "time", _fadeoutTime, "oncomplete", "OnEndFadeoutPrefab", "oncompleteparams", _gameObj, "oncompletetarget", _scenarioUI.GetRootObj()));
					_isDidFadeout = true;
				}else {
					_gameObj.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 表示状態の設定
		/// </summary>
		public void SetVisibility(bool isOn)
		{
			if (_gameObj.GetComponent<TweenColor>() == null) {
				_gameObj.AddComponent<TweenColor>();
			}
			// Alpha changes instantly, while the active state and the fade flag stay as they were.
			iTween.FadeTo(_gameObj, !isOn ? 0f : 1f, 0f);
		}

		/// <summary>
		/// 座標の設定
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="isForce"></param>
		public void SetPos(float? x, float? y, float? z, bool isForce = false)
		{
			// Any explicit position ends position following, even when no axis changes.
			PosFollowTargetChara = null;

			bool isUpdatePos = false;

			if (isForce || (x != null && _posX != x)) {
				_posX = x.Value;
				isUpdatePos = true;
			}
			if (isForce || (y != null && _posY != y)) {
				_posY = y.Value;
				isUpdatePos = true;
			}
			if (isForce || (z != null && _posZ != z)) {
				_posZ = z.Value;
				isUpdatePos = true;
			}

			if (isUpdatePos) {
				UpdatePos();
			}
		}


		/// <summary>
		/// 座標オフセットの設定
		/// </summary>
		/// <param name="offsetX"></param>
		/// <param name="offsetY"></param>
		/// <param name="offsetZ"></param>
		public void SetPosOffset(float? offsetX, float? offsetY, float? offsetZ)
		{
			bool isUpdatePos = false;

			if (offsetX != null && _posOffsetX != offsetX) {
				_posOffsetX = offsetX.Value;
				isUpdatePos = true;
			}
			if (offsetY != null && _posOffsetY != offsetY) {
				_posOffsetY = offsetY.Value;
				isUpdatePos = true;
			}
			if (offsetZ != null && _posOffsetZ != offsetZ) {
				_posOffsetZ = offsetZ.Value;
				isUpdatePos = true;
			}

			if (isUpdatePos) {
				UpdatePos();
			}
		}

		/// <summary>
		/// 座標の更新
		/// </summary>
		public void UpdatePos()
		{
			// Unlike CharaData, this writes the transform at once rather than a frame later.
			Vector3 pos = Vector3.zero;

			// キャラ追従でなければ、現在保存している座標を適用する
			if (PosFollowTargetChara == null) {
				// Any other type keeps a zero base, so only the offsets place it.
				if (_type == ScenarioFormat.PREFAB_TYPE.キャラエフェクト) {
					pos = _scenarioUI.ConvAbsolutePos(_posX, _posY, _posZ);

					// Zは通常では0のため、UIのスケンールで補正をかける
					pos.z *= UIManager.GetInstance().UIManagerRoot.transform.localScale.z;
				}
				else if (_type == ScenarioFormat.PREFAB_TYPE.背景エフェクト) {
					// Background effects use the stored values without ScenarioUI conversion.
					pos.x = _posX;
					pos.y = _posY - 0.0625f;
					pos.z = _posZ;
				}
			}else {
				// キャラ追従設定

				// NOTE:オフセットによる補正を見込んだ座標指定
				pos = PosFollowTargetChara.GetPos();
			}

			// Offsets are added in every case, so a following effect sits at the character's world
			// position plus its own offset.
			pos.x += _posOffsetX;
			pos.y += _posOffsetY;
			pos.z += _posOffsetZ;
			_gameObj.transform.position = pos;
		}

		/// <summary>
		/// 方向の設定
		/// </summary>
		/// <param name="dir"></param>
		public void SetDir(ScenarioFormat.DIR dir)
		{
			// An explicit direction ends direction following.
			DirFollowTargetChara = null;
			SetDirCommon(dir);
		}
		private void SetDirCommon(ScenarioFormat.DIR dir)
		{
			if (_dir == dir) {
				return;
			}
			_dir = dir;

			Transform trans = _gameObj.transform;

			Vector3 rotate = Vector3.zero;

			// Rotation is set absolutely rather than toggled, and any other direction value leaves
			// y at 0.
			if (dir == ScenarioFormat.DIR.通常) {
				rotate.y = 0f;
			}else if (dir == ScenarioFormat.DIR.左右反転) {
				rotate.y = 180f;
			}
			trans.localRotation = Quaternion.Euler(rotate);
		}

		/// <summary>
		/// スケールの設定
		/// </summary>
		/// <param name="scale"></param>
		public void SetScale(float scale)
		{
			if (_scale == scale) {
				return;
			}

			Transform trans = _gameObj.transform;

			Vector3 localScale = trans.localScale;
			// Example: with _scale 1 and local scale 2, SetScale(1.5) gives ratio 1.5 and local
			// scale 3.
			float ratio = scale / _scale;
			localScale.x *= ratio;
			localScale.y *= ratio;
			trans.localScale = localScale;

			_scale = scale;
		}

		/// <summary>
		/// 追従キャラの設定
		/// </summary>
		/// <param name="chara"></param>
		public void SetFollowTargetChara(CharaData chara)
		{
			// Null clears all three links and leaves the object in place; a character is copied
			// right away into position, layer and direction.
			DirFollowTargetChara = LayerFollowTargetChara = PosFollowTargetChara = chara;
			if (chara != null) {
				UpdatePos();
				UpdateLayerFollow();
				UpdateDirFollow();
			}
		}

		/// <summary>
		/// レイヤーの設定
		/// </summary>
		/// <param name="layer"></param>
		public void SetLayer(ScenarioFormat.CHARA_LAYER layer)
		{
			// An explicit layer ends layer following.
			LayerFollowTargetChara = null;
			SetLayerCommon(layer);
		}
		private void SetLayerCommon(ScenarioFormat.CHARA_LAYER layer)
		{
			if (Layer == layer) {
				return;
			}

			Layer = layer;

			// エフェクトのソートレイヤのみ変更
			string sortingLayerName = ScenarioFormat.GetCharaSortingLayerName(Layer);
			// Only particle renderers collected for character effects change; other types only
			// record Layer.
			for (int i = 0; _rendererList != null && i < _rendererList.Length; ++i) {
				_rendererList[i].sortingLayerName = sortingLayerName;
			}
		}

		/// <summary>
		/// レイヤーの更新
		/// </summary>
		public void UpdateLayerFollow()
		{
			// Needs a layer target, so call it only after SetFollowTargetChara with a character
			// and before SetLayer clears the link.
			SetLayerCommon(LayerFollowTargetChara.Layer);
		}

		/// <summary>
		/// 方向の更新
		/// </summary>
		public void UpdateDirFollow()
		{
			// Needs a direction target, which SetDir clears; a character not facing 通常 maps to
			// 左右反転.
			SetDirCommon(DirFollowTargetChara.IsDirNormal() ? ScenarioFormat.DIR.通常 : ScenarioFormat.DIR.左右反転);
		}

		#endregion
	}
}
