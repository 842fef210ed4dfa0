/*
 * Shows the shared think-message object on the FrontUI layer. The prefab load is queued first,
 * then an instant step fetches, activates and places the object. One constructor places it once at
 * a fixed point; the other adds UpdatePositionWithFunc with the given function and also places it
 * once right away.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ThinkIconShowVfx : SequentialVfxPlayer
    {
        public const string MESAGE_PREFAB_PATH = "UI/Battle/ThinkMessage";
        public ThinkIconShowVfx(UnityEngine.Vector3 position, IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH, false));
            Register(InstantVfx.Create(() =>
            {
                UnityEngine.GameObject message = CreateMessageObject(resourceMgr);
                message.transform.position = position;
            }));
        }

        public ThinkIconShowVfx(System.Func<UnityEngine.Vector3> getPosition, IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH, false));
            Register(InstantVfx.Create(() =>
            {
                UnityEngine.GameObject message = CreateMessageObject(resourceMgr);
                // AddMissingComponent reuses an existing component, so showing the shared object
                // again replaces the function instead of stacking components.
                var ump = NGUITools.AddMissingComponent<UpdatePositionWithFunc>(message.gameObject);
                ump.GetPosition = getPosition;
                message.transform.position = getPosition();
            }));
        }

        private UnityEngine.GameObject CreateMessageObject(IBattleResourceMgr resourceMgr)
        {
            var message = resourceMgr.GetSharedObject(MESAGE_PREFAB_PATH);
            message.layer = UnityEngine.LayerMask.NameToLayer("FrontUI");
            message.SetActive(true);

            return message;
        }
    }
}
