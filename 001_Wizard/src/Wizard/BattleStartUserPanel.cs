/*
 * Lets battle-start code show or hide the official-user icon sprite assigned in the inspector.
 */
using UnityEngine;

namespace Wizard
{
    public class BattleStartUserPanel : MonoBehaviour
    {
        [SerializeField]
        private UISprite _officialUserIconSprite;

        public void SetActiveOfficialUserIconSprite(bool isActive)
        {
            _officialUserIconSprite.gameObject.SetActive(isActive);
        }
    }
}
