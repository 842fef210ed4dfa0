/*
 * Card creator whose static helper puts rarity frame, card art and class icon materials onto a
 * card prefab. These go into the hand LOD renderers and the in-play NormalField mesh. It expects
 * children named Normal, which carries a LODGroup, and NormalField.
 */
using UnityEngine;

/// <summary>
/// 魔法陣 or ライフバリア生成に必要な機能を定義します。
/// </summary>
public class FieldCardCreator : CardCreatorBase
{
    /// <summary>
    /// 基底クラスのコンストラクタを呼び出します。
    /// </summary>
    public FieldCardCreator(GameObject rootObject):
        base(rootObject)
    {

    }

    public static void SetupFieldCardMaterialToCardMesh(Transform rootCardTransform, Wizard.CardParameter cardBasePrm, Material normalCardArtMaterial)
    {
        MeshRenderer normalCardMesh = rootCardTransform.transform.Find("NormalField").GetComponent<MeshRenderer>();
        Transform normal = rootCardTransform.Find("Normal");
        LODGroup cardlodGroup = normal.GetComponent<LODGroup>();
        LOD[] lods = cardlodGroup.GetLODs();
        // Moves the whole Normal hierarchy onto layer 10 before any materials are swapped.
        UIManager.GetInstance().SetLayerRecursive(normal, 10);
        Material[] LODMaterials = lods[0].renderers[0].sharedMaterials;
        Material[] normalCardMeshMaterials = normalCardMesh.sharedMaterials;

        // レア度カードの素材を設定します。
        int rare = cardBasePrm.Rarity;
        Material handMaterial = SBattleLoad.CardFrameMaterialHolder.GetHandFieldFrame(rare);
        Material inPlayMaterial = SBattleLoad.CardFrameMaterialHolder.GetInPlayNormalUnitFrame(rare);
        handMaterial.shader = Shader.Find(handMaterial.shader.name);
        inPlayMaterial.shader = Shader.Find(inPlayMaterial.shader.name);

        // Slot 0 takes the rarity frame, slot 1 the card art shared by both arrays, and slot 2 the
        // class icon for the card's Clan. The LOD array therefore needs at least three entries and
        // the mesh array at least two.
        LODMaterials[0] = handMaterial;
        normalCardMeshMaterials[0] = inPlayMaterial;

        // 通常のカード素材を設定します。
        LODMaterials[1] = normalCardMeshMaterials[1] = normalCardArtMaterial;

        // クラスのカード素材を設定します。
        LODMaterials[2] = getSharedClassIconMaterial(cardBasePrm.Clan);

        // Every LOD gets the first LOD's edited array, so all detail levels show the same
        // materials.
        foreach (var lod in lods)
        {
            lod.renderers[0].sharedMaterials = LODMaterials;
        }

        normalCardMesh.sharedMaterials = normalCardMeshMaterials;

        // 通常1
        normalCardMesh.materials[1].mainTextureScale = cardBasePrm.NormalTilling;
        normalCardMesh.materials[1].mainTextureOffset = cardBasePrm.NormalOffset;
    }
}
