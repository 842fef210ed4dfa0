/*
 * Issues debug API calls chosen by name. The constructor maps a method name string to an API type,
 * SetParameter optionally attaches a single integer argument, and Parse only passes the base
 * result code through. One class covers cache clearing, rupy and frupy additions and resets, card
 * and sleeve updates and resets, class character release and battle point additions.
 */
using System;
using Wizard;

namespace Wizard
{
    public class DebugTask : BaseTask
    {
		public class DebugTaskParam : BaseParam
		{
            public int param_1;
		}

		/// <summary>
		/// The name must match one of these strings exactly, case included. An unmatched name
		/// leaves type unassigned by this constructor.
		/// </summary>
		public DebugTask(string method_name)
		{
            if (method_name == "cache_clear")
            {
                this.type = ApiType.Type.DebugCacheClear;
            }
            else if (method_name == "plus_rupy")
            {
                this.type = ApiType.Type.DebugPlusRupy;
            }
            else if (method_name == "plus_frupy")
            {
                this.type = ApiType.Type.DebugPlusFrupy;
            }
            else if (method_name == "reset_rupy")
            {
                this.type = ApiType.Type.DebugResetRupy;
            }
            else if (method_name == "reset_frupy")
            {
                this.type = ApiType.Type.DebugResetFrupy;
            }
            else if (method_name == "update_card")
            {
                this.type = ApiType.Type.DebugUpdateCard;
            }
            else if (method_name == "update_card_1")
            {
                this.type = ApiType.Type.DebugUpdateCard1;
            }
            else if (method_name == "update_card_2")
            {
                this.type = ApiType.Type.DebugUpdateCard2;
            }
            else if (method_name == "reset_card")
            {
                this.type = ApiType.Type.DebugResetCard;
            }
            else if (method_name == "reset_sleeve")
            {
                this.type = ApiType.Type.DebugResetSleeve;
            }
            else if (method_name == "release_class_chara")
            {
                this.type = ApiType.Type.DebugReleaseClassChara;
            }
            else if (method_name == "add_battle_point")
            {
                this.type = ApiType.Type.DebugAddBattlePoint;
            }
		}

		/// <summary>
		/// This single integer is the only argument that any of these debug calls can carry.
		/// </summary>
		public void SetParameter(int param_1)
		{
			DebugTaskParam param = new DebugTaskParam();
			param.param_1 = param_1;

			this.Params = param;
		}

		/// <summary>
		/// データの解析時に呼ばれる
		/// </summary>
		protected override int Parse()
		{
			// Both paths return the same code, so this override behaves like the base Parse.
			int errorCode = base.Parse();
            if (errorCode != 1)
            {
                return errorCode;
            }
            return errorCode;
		}
	}
}
