/*
 * Holds inspector-assigned references to a hand card's attack, life and cost icons and labels, and
 * moves the three icons to one of two preset local layouts.
 */
using UnityEngine;

// パッケージBattleCard_Tempに入れておく

namespace Wizard.Battle.View
{
    public class HandParameter : MonoBehaviour
    {
        /// <summary>
        /// Each member's numeric value indexes ICON_LAYOUT, so entries must stay in enum order.
        /// </summary>
        public enum IconLayout
        {
            Simple,
            FixedUse
        }
        
        // 規約
        // データ構造体を追加したら ICON_LAYOUT にも追加すること
        private struct IconLayoutInfo
        {
            public Vector3 _attackPos;
            public Vector3 _lifePos;
            public Vector3 _costPos;
        }

        /// <summary>
        /// Simple keeps attack and cost at the origin and lowers only the life icon.
        /// </summary>
        private static readonly IconLayoutInfo[] ICON_LAYOUT =
        {
            new IconLayoutInfo
            {
                _attackPos = new Vector3(0f, 0f, 0f),
                _lifePos = new Vector3(0f, -45.73f, 0f),
                _costPos = new Vector3(0f, 0f, 0f),
            }, new IconLayoutInfo
            {
                _attackPos = new Vector3(0f, -36f, 0f),
                _lifePos = new Vector3(0f, -83.1f, 0f),
                _costPos = new Vector3(0f, 6.3f, 0f),
            },
        };

        [SerializeField] public GameObject _attackIcon;
        [SerializeField] public UILabel _attackLabel;
        [SerializeField] public GameObject _lifeIcon;    
        [SerializeField] public UILabel _lifeLabel; 
        [SerializeField] public GameObject _costIcon;       // コスト
        [SerializeField] public UILabel _costLabel;       // コスト
        [SerializeField] public UISprite _costSprite;       // 固定

        public void InitIconPos(IconLayout layout)
        {
            // FixedUse (index 1) puts attack at y -36, life at y -83.1 and cost at y 6.3; a layout
            // with no array entry throws IndexOutOfRangeException.
            _attackIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._attackPos;
            _lifeIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._lifePos;
            _costIcon.transform.localPosition = ICON_LAYOUT[(int)layout]._costPos;
        }
    }
}
