/*
 * Shows a purchasable skin's details, either as a series or as a single product, by passing the
 * data to the shared detail component and switching which labels appear. The single path also
 * looks up the skin's class parameters to color the name, pick the class icon, show the voice
 * actor and rewire the voice button.
 */
using UnityEngine;

namespace Wizard
{
    public class ClassSkinDetailWindow : MonoBehaviour
    {
        [SerializeField] SkinProductDetail _skinProductDetail;
        [SerializeField] UILabel _labelSingleProductName;
        [SerializeField] UILabel _labelMultiProductName;
        [SerializeField] UISprite _spriteClassColorIcon;
        [SerializeField] UILabel _labelCV;
        [SerializeField] UIButton _buttonVoice;

        /// <summary>
        /// Series mode hides the single name and voice actor label, but leaves the class icon and
        /// voice button unchanged.
        /// </summary>
        public void SetMultiData(Scripts.Network.Data.TaskData.SkinPurchase.SkinSeriesPurchaseInfo seriesInfo)
        {
            _skinProductDetail.SetMultiProductDetail(seriesInfo);

            _labelSingleProductName.gameObject.SetActive(false);
            _labelMultiProductName.gameObject.SetActive(true);
            _labelCV.gameObject.SetActive(false);

            _labelMultiProductName.text = seriesInfo.saleInfo.name;
        }

        public void SetSingleData(Scripts.Network.Data.TaskData.SkinPurchase.SkinProductInfo productInfo)
        {
            _skinProductDetail.SetSingleProductDetail(productInfo, productInfo.description);

            _labelSingleProductName.gameObject.SetActive(true);
            _labelMultiProductName.gameObject.SetActive(false);
            _labelCV.gameObject.SetActive(true);

            var classPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(productInfo.leader_skin_id);

            _labelSingleProductName.text = productInfo.saleInfo.name;
            ClassCharaPrm.SetClassLabelSetting(_labelSingleProductName, classPrm.ClassColorId);

            _spriteClassColorIcon.spriteName = ClassCharaPrm.GetIconSpriteName(classPrm.clan);

            _labelCV.text = productInfo.cv_name;

            // Clearing first stops repeated calls from stacking handlers, so a click plays only
            // the current skin's voice.
            _buttonVoice.onClick.Clear();
            _buttonVoice.onClick.Add(new EventDelegate(() => 
            {
                // The voice plays only when the emotion table has an entry keyed by the skin id as
                // a string; otherwise the click does nothing.
                if (Data.Master._emotionDic.ContainsKey(productInfo.leader_skin_id.ToString()))
                {
                    var paths = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
                    GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.LEADER_SELECT, productInfo.leader_skin_id, paths);
                }
            }));

        }
    }
}
