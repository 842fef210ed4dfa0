/*
 * Base for every vfx: Play starts it, Update advances it with the frame delta, and IsEnd reports
 * completion. The defaults do nothing: Cancel returns this, IsVfxNonEmpty is true and GetVfxNames
 * returns null.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    public class VfxBase
    {
        public virtual bool IsEnd { get; protected set; }

        public virtual void Update(float dt, List<IEffectVfx> effectVfxList)
        {
        }
        // 再生処理
        public virtual void Play()
        {
        }
        // 再生停止処理(Update呼び出し無し)
        public virtual VfxBase Cancel()
        {
            return this;
        }

        public virtual bool IsVfxNonEmpty()
        {
            return true;
        }

        public virtual List<string> GetVfxNames()
        {
            return null;
        }
    }
}
