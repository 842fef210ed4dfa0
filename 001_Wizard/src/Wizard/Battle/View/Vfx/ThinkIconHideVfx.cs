/*
 * Hides the shared think-message object that ThinkIconShowVfx shows. The load step is queued
 * before the instant step so that GetSharedObject has the object to return.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class ThinkIconHideVfx : SequentialVfxPlayer
    {


        public ThinkIconHideVfx(IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadShardObject(ThinkIconShowVfx.MESAGE_PREFAB_PATH, false));
            Register(InstantVfx.Create(() =>
            {
                var message = resourceMgr.GetSharedObject(ThinkIconShowVfx.MESAGE_PREFAB_PATH);
                message.SetActive(false);
            }));
        }
    }
}
