/*
 * Card creator whose static helper dresses a unit card prefab. Rarity frames go into slot 0 and
 * card art into slot 1 of both the hand LOD array and the in-play NormalField array. The class
 * icon for the card's Clan goes into LOD slot 2. Unlike the field helper, it uses the hand unit
 * frame and leaves the frame shaders as loaded.
 */
using UnityEngine;

/// <summary>
/// ユニット生成に必要な機能を定義します。
/// </summary>
public class UnitCardCreator : CardCreatorBase
{
    public UnitCardCreator(GameObject rootObject) :
        base(rootObject)
    {

    }

    public static void SetupUnitCardMaterialToCardMesh(Transform rootCardTransform, Wizard.CardParameter cardBasePrm, Material normalCardArtMaterial )
    {
        Transform normal = rootCardTransform.transform.Find("Normal");
        UIManager.GetInstance().SetLayerRecursive(normal, 10);
        MeshRenderer normalCardMesh = rootCardTransform.transform.Find("NormalField").GetComponent<MeshRenderer>();
        LODGroup cardlodGroup = normal.GetComponent<LODGroup>();
        LOD[] lods = cardlodGroup.GetLODs();
        Material[] LODMaterials = lods[0].renderers[0].sharedMaterials;
        Material[] normalCardMeshMaterials = normalCardMesh.sharedMaterials;

        // レア度カードの素材を設定します。
        int rare = cardBasePrm.Rarity;
        Material handMaterial = SBattleLoad.CardFrameMaterialHolder.GetHandUnitFrame(rare);
        Material inPlayMaterial = SBattleLoad.CardFrameMaterialHolder.GetInPlayNormalUnitFrame(rare);
        LODMaterials[0] = handMaterial;
        normalCardMeshMaterials[0] = inPlayMaterial;

        // 通常のカード素材を設定します。
        LODMaterials[1] = normalCardMeshMaterials[1] = normalCardArtMaterial;

        // クラスのカード素材を設定します。
        LODMaterials[2] = getSharedClassIconMaterial(cardBasePrm.Clan);

        // Every LOD gets the first LOD's edited array, so all detail levels match.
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
