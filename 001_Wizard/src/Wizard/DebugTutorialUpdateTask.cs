/*
 * Sends a debug request that carries a tutorial step number, and on a Normal result replaces
 * Data.UserTutorial with a freshly constructed UserTutorial. It does not read any field from the
 * response to build it.
 */
using System;
using Type = ApiType.Type;

namespace Wizard
{
	public class DebugTutorialUpdateTask : BaseTask
	{

		public DebugTutorialUpdateTask ()
		{
			type = Type.DebugTutorialUpdate;
		}

        public void SetParameter( int tutorial_step ) {

            var temp = new DebugTutorialUpdateTaskParam();
            temp.tutorial_step = tutorial_step;
            Params = temp;
		}

        protected override int Parse ()
		{
            var ret = base.Parse();
            if( ret != ResultNo.Normal ) {
                return ret;
            }
            // The new object is assigned only after the base result is Normal, so a failed request
            // leaves the existing tutorial data in place.
            Data.UserTutorial = new UserTutorial();
			return ret;
		}

        public class DebugTutorialUpdateTaskParam : BaseParam
		{
            public int tutorial_step;
        }
	
	}
}
