/*
 * Extends image filtering so that clicking an item that cannot be selected opens a dialog showing
 * its acquisition condition. The condition view is instantiated under this transform and filled
 * with the item. It is then handed to a generic OK-only dialog as its content.
 */
using UnityEngine;

namespace Wizard
{
  public class FilteringDegreeSelection : FilteringImageSelection
  {
    [Header("Prefabs")]
    [SerializeField] private GameObject _degreeConditionDialogPrefab;
    private const int DIALOG_DEPTH = 100;

    protected override void OnClickNonSelectableItem(ItemData data)
    {
      // プレハブが未登録なら無視
      if (_degreeConditionDialogPrefab == null)
      {
        return;
      }

      // 取得条件ダイアログ
      DegreeConditionDialog dialogv = Instantiate(_degreeConditionDialogPrefab, transform).GetComponent<DegreeConditionDialog>();
      if (dialogv == null)
      {
        return;
      }
      UIManager.GetInstance().AttachAtlas(dialogv.gameObject, true);

      dialogv.SetItemData(data);

      DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
      dialog.SetSize(DialogBase.Size.S);
      dialog.SetTitleLabel(Data.SystemText.Get("Profile_0037"));
      dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
      dialog.SetPanelDepth(DIALOG_DEPTH);
      dialog.SetObj(dialogv.gameObject);
      // Moves the whole dialog, including the attached condition view, onto the dialog's own
      // layer.
      UIManager.GetInstance().SetLayerRecursive(dialog.transform, dialog.gameObject.layer);
    }
  }

}
