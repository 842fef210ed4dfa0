/*
 * Saves a transform's parent, local position, local scale and layer, and puts them back later.
 * Save must run before Restore, or Restore applies defaults: no parent, zero position and scale,
 * and layer 0. Rotation isn't kept.
 */
namespace Wizard
{
	using UnityEngine;

	/// <summary>
	/// Transformの親、ローカル座標、ローカルスケール、レイヤーを退避・復元する
	/// </summary>
	class TransformBackup
	{
		public Transform backup_parent { get; private set; }		// 親オブジェクト
		public Vector3 backup_pos { get; private set; }				// ローカルポジション
		public Vector3 backup_scale { get; private set; }				// ローカルスケール
		public int backup_layer { get; private set; }				// レイヤー

		public void Save(Transform trans)
		{
			backup_parent = trans.parent;
			backup_pos = trans.localPosition;
			backup_scale = trans.localScale;
			backup_layer = trans.gameObject.layer;
		}

		public void Restore(Transform trans)
		{
			trans.parent = backup_parent;
			trans.localPosition = backup_pos;
			trans.localScale = backup_scale;
			trans.gameObject.layer = backup_layer;
		}
	}
}
