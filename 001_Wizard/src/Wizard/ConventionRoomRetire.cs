/*
 * Retires from a convention room; the request sets no parameters and Parse returns the base result
 * unchanged.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class ConventionRoomRetire : BaseTask
	{

        public ConventionRoomRetire()
		{
			type = ApiType.Type.EventRoomRetire;
		}

        protected override int Parse()
		{
			int result = base.Parse();
			if (result != ApiResponse.SUCCESS)
			{
				return result;
			}

			return result;
		}

	}
}
