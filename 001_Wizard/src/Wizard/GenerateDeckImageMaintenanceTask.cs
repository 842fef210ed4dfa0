/**
 *  @file GenerateDeckImageMaintenanceTask.cs
 *  @brief デッキ画像作成メンテナンスTask
 */

using Cute;

namespace Wizard
{
	/// デッキ画像作成メンテナンスクラス
	public class GenerateDeckImageMaintenanceTask : BaseTask
	{
		/// <summary>
		/// Only sets the api type; this task has no parameters, and its URL and response handling
		/// are the base class's.
		/// </summary>
		public GenerateDeckImageMaintenanceTask()
		{
			type = global::ApiType.Type.GenerateDeckImageMaintenance;
		}
	};
}
