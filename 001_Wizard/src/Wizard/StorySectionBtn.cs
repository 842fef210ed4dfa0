/*
 * Sets up one story section button. Labels use a left-aligned or centred layout chosen by
 * localized alignment text, alongside a progress label, normal and pressed textures, a cleared
 * mark and a maintenance overlay. Clicks play a sound and invoke the caller's action. A press
 * shows the pressed texture until mouse button 0 is up.
 */
using System.Collections;
using UnityEngine;

namespace Wizard
{
  public class StorySectionBtn : MonoBehaviour
  {
    /// <summary>
    /// Formats with the section's image name; for example, name X gives "X_off", with "X_on" for
    /// the pressed image.
    /// </summary>
    public const string BTN_IMAGE_NAME_SUFFIX_OFF = "{0}_off";
    public const string BTN_IMAGE_NAME_SUFFIX_ON = "{0}_on";

    /// <summary>
    /// Local Y for the progress label's parent: 14 while progress is shown, 0 otherwise.
    /// </summary>
    private const int POS_Y_NAME_LABEL = 14;
    private const int POS_Y_NAME_LABEL_COMPLETE = 0;

    [SerializeField]
    private UILabel _labelSectionNo;      // セクション番号テキスト
    [SerializeField]
    private UILabel _labelSectionName;    // セクション名テキスト
    [SerializeField]
    private UILabel _labelSectionClearClassNum;    // セクション解放クラス数
    [SerializeField]
    private UILabel _labelSectionNameCenter;      // セクション名テキスト
    [SerializeField]
    private UILabel _labelSectionClearClassNumCenter;  // セクション解放クラス数
    [SerializeField]
    private UITexture _textureBtnImage;   // ボタンテクスチャ
    [SerializeField]
    private UISprite _textureCompleteImage; // クリア時画像

    private Texture _textureNormalImage;     // ボタン通常時の画像
    private Texture _texturePressImage;     // ボタンプレス時の画像


    public void SetData(StorySectionData sectionData, System.Action onClickSectionBtn)
    {
      UILabel clearClassNumLabel;
      // 言語設定が左揃えの時は左揃え用のセクションデータを設定
      if (Data.SystemText.Get("Dialog_Text_Alignment") == "Left")
      {
        _labelSectionNameCenter.gameObject.SetActive(false);
        _labelSectionClearClassNumCenter.gameObject.SetActive(false);
        _labelSectionNo.gameObject.SetActive(true);
        _labelSectionName.gameObject.SetActive(true);
        _labelSectionClearClassNum.gameObject.SetActive(true);
        _labelSectionNo.text = sectionData.NameNo;
        _labelSectionName.text = sectionData.Name;
        clearClassNumLabel = _labelSectionClearClassNum;
      }
      // それ以外はセンター揃え
      else
      {
        _labelSectionNameCenter.gameObject.SetActive(true);
        _labelSectionClearClassNumCenter.gameObject.SetActive(true);
        _labelSectionNo.gameObject.SetActive(false);
        _labelSectionName.gameObject.SetActive(false);
        _labelSectionClearClassNum.gameObject.SetActive(false);
        // The centred layout joins number and name in a single label.
        _labelSectionNameCenter.text = sectionData.NameNo + sectionData.Name;
        clearClassNumLabel = _labelSectionClearClassNumCenter;
      }

      // Moves the progress label's parent, keeping its x and z and changing only y.
      Vector3 parentPos = clearClassNumLabel.transform.parent.transform.localPosition;
      // Progress shows only when some chapters are released and the section is unfinished. For
      // example, 2 finished of 5 released fills Story_0063 with "2" and "5".
      if (sectionData.ReleasedCharaCount > 0 && !sectionData.IsFinish)
      {
        // 解放された章がある場合
        clearClassNumLabel.gameObject.SetActive(true);
        clearClassNumLabel.text = Data.SystemText.Get(
                      "Story_0063",
                      new string[] { sectionData.FinishedCharaCount.ToString(), sectionData.ReleasedCharaCount.ToString() });
        clearClassNumLabel.transform.parent.transform.localPosition
          = new Vector3(parentPos.x, POS_Y_NAME_LABEL, parentPos.z);
      }
      else
      {
        // クリアしているまたは章が解放されていない場合
        clearClassNumLabel.gameObject.SetActive(false);
        clearClassNumLabel.transform.parent.transform.localPosition
          = new Vector3(parentPos.x, POS_Y_NAME_LABEL_COMPLETE, parentPos.z);
      }

      // Both textures load synchronously from the UiStory path, using names built from the suffix
      // formats.
      _textureNormalImage = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
        string.Format(BTN_IMAGE_NAME_SUFFIX_OFF, sectionData.ImageName),
        Cute.ResourcesManager.AssetLoadPathType.UiStory)) as Texture;

      _texturePressImage = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
        string.Format(BTN_IMAGE_NAME_SUFFIX_ON, sectionData.ImageName),
        Cute.ResourcesManager.AssetLoadPathType.UiStory)) as Texture;

      _textureBtnImage.mainTexture = _textureNormalImage;

      // すべてクリアしている場合はクリア時画像を表示
      if (sectionData.IsFinish)
      {
        _textureCompleteImage.gameObject.SetActive(true);
      }
      else
      {
        _textureCompleteImage.gameObject.SetActive(false);
      }

      // Handlers are appended with +=, so each SetData call on the same object adds another click
      // and press pair.
      UIEventListener.Get(gameObject).onClick += (g) =>
      {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

        Cute.EventExtension.Call(onClickSectionBtn);
      };

      // NGUI calls onPress on both press and release. On release the coroutine sets the pressed
      // image and finds the button already up, so it restores the normal image in the same frame.
      UIEventListener.Get(gameObject).onPress += (g, b) =>
      {
        StartCoroutine(OnPressImage());
      };

      if (sectionData.IsUnderMaintenance)
      {
        // メンテナンス中
        UIManager.SetObjectToGrey(_textureBtnImage.gameObject, true);
        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Menu/CardPanelMaintenancePlate");
        var maintenancePlateOrigin = GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Menu/CardPanelMaintenancePlate") as GameObject;
        var maintenanceObj = NGUITools.AddChild(gameObject, maintenancePlateOrigin).GetComponent<CardPanelMaintenancePlate>();
        // One above the left-layout name label's depth, which is used even when the centred layout
        // is showing.
        maintenanceObj.SetDepth(_labelSectionName.depth + 1);
      }
    }

    /// <summary>
    /// ボタンを押している間はプレス時の画像に変更し、
    /// ボタンを離したときに通常時の画像に戻す処理
    /// </summary>
    private IEnumerator OnPressImage()
    {
      // Polls mouse button 0 each frame rather than waiting for a release event, so the pressed
      // image stays while that button is held anywhere.
      _textureBtnImage.mainTexture = _texturePressImage;
      /*押している間はプレス時の画像を維持する*/
      while (Input.GetMouseButton(0))
      {
        yield return null;
      }
      /*離した時点で通常時の画像に戻す*/
      _textureBtnImage.mainTexture = _textureNormalImage;
    }
  }
}
