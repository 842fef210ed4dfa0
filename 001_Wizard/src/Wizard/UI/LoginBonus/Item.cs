/*
 * One reward cell on the login-bonus board: an icon, a count, an "obtained" marker and a "next"
 * marker. Awake hides both markers and remembers the icon and count colours from the prefab so
 * SetObtain can restore them. Initialize then stores the reward, fills the cell and applies the
 * flags. Both setters skip work when the flag does not change.
 */
using UnityEngine;

namespace Wizard.UI.LoginBonus
{
    public class Item : MonoBehaviour
    {
        [SerializeField] private UITexture      _texture;
        [SerializeField] private UILabel        _label_count;
        [SerializeField] private UILabel        _label_obtained;
        [SerializeField] private UILabel        _label_next;
        [SerializeField] private Color          _color_textureOnObtained;
        [SerializeField] private Color          _color_countOnObtained;

        /// <summary>
        /// Both flags start false, which matches the hidden markers and prefab colours that Awake
        /// leaves in place.
        /// </summary>
        private bool    _isObtained;
        private bool    _isNext;
        private Color   _color_texture;
        private Color   _color_count;

        //--------------------------------------------------------------
        //! @brief  報酬プロパティ
        //--------------------------------------------------------------
        public Wizard.Scripts.Network.Data.TaskData.Arena.Reward Reward { get; private set; }

        //--------------------------------------------------------------
        //! @brief  起動時処理
        //--------------------------------------------------------------
        private void Awake()
        {
            var systemText = Data.SystemText;

            _label_obtained.gameObject.SetActive(false);
            _label_obtained.text = systemText.Get("LoginBonus_0001");

            _label_next.gameObject.SetActive(false);
            _label_next.text = systemText.Get("LoginBonus_0004");

            // Captured before any tint is applied, so turning obtained off restores the prefab
            // colours.
            _color_texture = _texture.color;
            _color_count = _label_count.color;
        }

        //--------------------------------------------------------------
        //! @brief  初期化
        //! @param[in]  reward: 報酬
        //! @param[in]  texture: 報酬のアイコン画像
        //! @param[in]  isObtained: 受け取り済みフラグ
        //--------------------------------------------------------------
        public void Initialize(Wizard.Scripts.Network.Data.TaskData.Arena.Reward reward, Texture texture, bool isObtained)
        {
            Reward = reward;

            _texture.mainTexture = texture;
            _label_count.text = reward.num.ToString();

            SetObtain(isObtained);
            SetNext(false);
        }

        //--------------------------------------------------------------
        //! @brief  受け取り済みフラグ切り替え
        //! @param[in]  isObtained: 受け取り済みフラグ
        //--------------------------------------------------------------
        public void SetObtain(bool isObtained)
        {
            // Returns early when the flag is unchanged. For a fresh item with isObtained false,
            // this relies on Awake having already set up the un-obtained look.
            if (_isObtained == isObtained)
            {
                return;
            }

            _isObtained = isObtained;

            _label_obtained.gameObject.SetActive(_isObtained);
            // Obtained cells use the colours set in the inspector; the others use the colours
            // captured in Awake.
            _texture.color          = !_isObtained ? _color_texture : _color_textureOnObtained;
            _label_count.color      = !_isObtained ? _color_count :   _color_countOnObtained;
        }

        //--------------------------------------------------------------
        //! @brief  次表示フラグ切り替え
        //! @param[in]  isNext: 次表示フラグ
        //--------------------------------------------------------------
        public void SetNext(bool isNext)
        {
            // Uses the same unchanged-flag shortcut as SetObtain. Initialize always clears this
            // flag to false.
            if (_isNext == isNext)
            {
                return;
            }

            _isNext = isNext;

            _label_next.gameObject.SetActive(isNext);
        }

    }
}
