/*
 * Loads the two-pick top screen and, on success, replaces TwoPickInfo with one built from the
 * whole data object.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class TopTask : ArenaTopTaskBase {
        public TopTask()
        {
            type = ApiType.Type.ArenaTwoPickTop;
        }

        public override void SetParameter()
        {
            // mode stays at its default of 0, since nothing here assigns it.
            var param = new ArenaTwoPickTopTaskParam();
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }

            JsonData data = ResponseData["data"];

            // A new object replaces the old one in Data, so later in-place updates from other
            // two-pick tasks apply to this one.
            Wizard.Data.TwoPickInfo = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo(data);

            return result;
        }

        public class ArenaTwoPickTopTaskParam : BaseParam
        {
            public int mode;
        }
    }
}
