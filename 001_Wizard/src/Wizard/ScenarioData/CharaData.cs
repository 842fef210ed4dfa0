/*
 * Wraps one scenario character's GameObject with its Spine SkeletonAnimator, Animator and
 * MeshRenderer. It keeps scenario-space position, world offsets, direction, scale, layer and face
 * in its own fields and pushes each change to those Unity objects. Position changes reach the
 * transform one frame later through a coroutine on UIManager, and OnChangePosCallback runs only
 * then. Layer and direction callbacks fire immediately, and only when the value really changes.
 */
using Cute;
using UnityEngine;

namespace Wizard.ScenarioData
{
	public class CharaData
	{
		#region Fields



		/// <summary>
		/// SetSpeakFace swaps these two suffixes inside the face name, and SetFace treats any name
		/// containing the speaking suffix as a speaking face.
		/// </summary>
		private const string NOT_SPEAK_FACE_KEYWORD = "_01";

		private const string SPEAK_FACE_KEYWORD = "_02";

		/// <summary>
		/// Animator bool that every SetFace call sets to IsSpeakFace.
		/// </summary>
		private const string SPEAK_BOOL_KEYWORD = "SPEAK";

		/// <summary>
		/// Animator trigger that the constructor fires once.
		/// </summary>
		private const string NONE_MOTION_NAME = "NONE";

		private readonly ScenarioUI _scenarioUI;

		private readonly GameObject _gameObj;

		/// <summary>
		/// Scenario-space coordinates that DelayUpdatePos converts with ScenarioUI.ConvAbsolutePos
		/// before it adds the offsets below.
		/// </summary>
		private float _posX;

		private float _posY;

		private float _posZ;

		/// <summary>
		/// Offsets in world units, added after conversion; SetPosOffsetForStill uses the y offset
		/// to cancel the first child's height.
		/// </summary>
		private float _posOffsetX;

		private float _posOffsetY;

		private float _posOffsetZ;

		private ScenarioFormat.DIR _dir;

		/// <summary>
		/// Factor currently applied to localScale x and y; SetScale divides by it to get the change
		/// ratio.
		/// </summary>
		private float _scale = 1f;

		private Spine.Unity.SkeletonAnimator _skeletonAnimator;

		private Animator _animator;

		private MeshRenderer _meshRenderer;



		#endregion



		#region Properties



		public ScenarioFormat.CHARA_LAYER Layer
		{
			get;
			private set;
		}

		public string Face
		{
			get;
			private set;
		}

		public bool IsSpeakFace
		{
			get;
			private set;
		}

		public string Group
		{
			get;
			private set;
		}

		/// <summary>
		/// Invoked after the transform has moved, so a listener that reads GetPos sees the new
		/// position.
		/// </summary>
		public System.Action<CharaData> OnChangePosCallback
		{
			get;
			set;
		}

		public System.Action<CharaData> OnChangeLayerCallback
		{
			get;
			set;
		}

		public System.Action<CharaData> OnChangeDirCallback
		{
			get;
			set;
		}



		#endregion



		#region Public Methods



		public CharaData(ScenarioUI scenarioUI, string id, GameObject gameObj, string group)
		{
			_scenarioUI = scenarioUI;
			_gameObj = gameObj;
			Group = group;
			Transform trans = _gameObj.transform;
			// The MeshRenderer must sit on the same object as the SkeletonAnimator, because
			// SetLayer changes its sorting layer.
			_skeletonAnimator = trans.GetComponentInChildren<Spine.Unity.SkeletonAnimator>();
			_animator = trans.GetComponentInChildren<Animator>();
			_meshRenderer = _skeletonAnimator.gameObject.GetComponent<MeshRenderer>();

			_animator.SetTrigger(NONE_MOTION_NAME);
			// Forcing makes sure the first placement is scheduled even though the fields already
			// hold zero; without it the equality checks would skip the update.
			SetPos(0f, 0f, 0f, true);
			// Layer is assigned directly, so the renderer's sorting layer is not touched here, and
			// a later SetLayer(中間) returns early.
			Layer = ScenarioFormat.CHARA_LAYER.中間;
		}

		public void SetActive(bool active)
		{
			_gameObj.SetActive(active);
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
			// A null axis keeps its stored value, and an unchanged value schedules nothing; with
			// isForce every axis is read through .Value, so forced calls need all three.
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
		/// 静止画用座標オフセットの設定
		/// </summary>
		public void SetPosOffsetForStill()
		{
			// Example: a first child at world y 0.3 gives a y offset of -0.3. The child is read
			// now, before the delayed update moves the parent.
			SetPosOffset(0, -_gameObj.transform.GetChild(0).position.y, 0);
		}

		/// <summary>
		/// 座標の更新
		/// </summary>
		public void UpdatePos()
		{
			// The transform is written a frame later, so GetPos still returns the old position
			// right after SetPos.
			UIManager.GetInstance()
					 .StartCoroutine(DelayUpdatePos());
		}

		private System.Collections.IEnumerator DelayUpdatePos()
		{
			yield return null;
			Vector3 pos = _scenarioUI.ConvAbsolutePos(_posX, _posY, _posZ);
			pos.x += _posOffsetX;
			pos.y += _posOffsetY;
			pos.z += _posOffsetZ;
			_gameObj.transform.position = pos;
			OnChangePosCallback.Call(this);
		}

		/// <summary>
		/// レイヤーの設定
		/// </summary>
		/// <param name="layer"></param>
		public void SetLayer(ScenarioFormat.CHARA_LAYER layer)
		{
			if (Layer == layer) {
				return;
			}

			Layer = layer;

			_meshRenderer.sortingLayerName = ScenarioFormat.GetCharaSortingLayerName(Layer);
			OnChangeLayerCallback.Call(this);
		}

		/// <summary>
		/// 向きの設定
		/// </summary>
		/// <param name="dir"></param>
		public void SetDir(ScenarioFormat.DIR dir)
		{
			if (_dir == dir) {
				return;
			}
			_dir = dir;

			Transform trans = _gameObj.transform;

			// Each real change negates x, so the mirror state is relative to the initial scale and
			// follows from how many changes occurred.
			Vector3 scale = trans.localScale;
			scale.x *= -1;
			trans.localScale = scale;

			OnChangeDirCallback.Call(this);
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
			// Example: with _scale 1 and localScale.x -1 (mirrored), SetScale(2) gives ratio 2 and
			// x -2, so the mirror sign survives; z is never scaled.
			float ratio = scale / _scale;
			localScale.x *= ratio;
			localScale.y *= ratio;
			trans.localScale = localScale;

			_scale = scale;
		}

		/// <summary>
		/// 座標の取得
		/// </summary>
		/// <returns></returns>
		public Vector3 GetPos()
		{
			return _gameObj.transform.position;
		}

		/// <summary>
		/// 向きが通常か判定
		/// </summary>
		/// <returns></returns>
		public bool IsDirNormal()
		{
			return _dir == ScenarioFormat.DIR.通常;
		}

		public void SetFace(string face)
		{
			Face = face;
			// Example: face "abc_02" sets IsSpeakFace true and the Spine skin "abc".
			IsSpeakFace = face.Contains(SPEAK_FACE_KEYWORD);
			_animator.SetBool(SPEAK_BOOL_KEYWORD, IsSpeakFace);

			_skeletonAnimator.skeleton.SetSkin(ConvertSpineFaceKey(Face));
			_skeletonAnimator.skeleton.SetSlotsToSetupPose();
		}

		private string ConvertSpineFaceKey(string face)
		{
			return face.Substring(0, 3);
		}

		public void SetSpeakFace(bool isSpeakFace)
		{
			if (IsSpeakFace == isSpeakFace) {
				return;
			}

			// For example, "abc_02" becomes "abc_01" when speaking is turned off; SetFace then
			// recomputes IsSpeakFace from the new name.
			SetFace(!isSpeakFace
				? Face.Replace(SPEAK_FACE_KEYWORD, NOT_SPEAK_FACE_KEYWORD)
				: Face.Replace(NOT_SPEAK_FACE_KEYWORD, SPEAK_FACE_KEYWORD));
		}

		public void SetMotion(string motion)
		{
			_animator.SetTrigger(motion);
		}

		public void ClearCallback()
		{
			OnChangePosCallback = null;
			OnChangeLayerCallback  = null;
			OnChangeDirCallback = null;
		}
		#endregion
	}
}
