using UnityEngine;

namespace Wizard.Battle
{
	/// <summary>
	/// The parts of a card's object (set in its prefab): the wrapper that moves, the hand and field
	/// meshes, the labels of cost, attack and life, the skill icon and the frame effects.
	/// </summary>
	public class CardTemplate : MonoBehaviour
	{
		public GameObject CardWrapObjTemp;
		public GameObject CardNormalTemp;
		public MeshRenderer FieldNormalMeshTemp;
		public MeshRenderer FieldEvolMeshTemp;
		public UILabel AtkLabelTemp;
		public UILabel LifeLabelTemp;
		public UILabel NormalCostLabelTemp;
		public UILabel NormalAtkLabelTemp;
		public UILabel NormalLifeLabelTemp;
		public UILabel NormalNameLabelTemp;
		public GameObject SkillIconTemp;
		public GameObject FrameEffectNormal;
		public GameObject FrameEffectEvolve;
		public GameObject FrameEffectHandCard;
		public BoxCollider Collider;
		public LODGroup CardNormalLodGroup;
		public MeshRenderer NormalCardBaseMeshTemp;
		public GameObject _spellBoostFrameEffect;
		public Renderer[] FrameEffectHandRenderer;
	}
}
