/*
 * Shows a sleeve image for a filtering option: the item's key is parsed as a sleeve id, mapped to
 * an existing sleeve id, and applied to the item's texture.
 */
namespace Wizard
{
    /// <summary>
    /// スリーブ選択肢処理
    /// </summary>
    public class FilteringSleeveSelectionItem : FilteringImageSelectionItem
    {
        public override void SetTexture(UnityEngine.Texture texture)
        {
            if (_texture == null)
            {
                return;
            }
            long id;
            if (!long.TryParse(Data._key, out id))
            {
                return;
            }
            id = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(id);
            UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(_texture, id);
        }
    }
}
