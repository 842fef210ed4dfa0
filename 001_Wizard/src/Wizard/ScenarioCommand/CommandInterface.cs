using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
	/// <summary>
	/// Implementations receive the scenario, its UI and the command's data strings, in the order
	/// they were written.
	/// </summary>
	public interface CommandInterface
	{
		/// <summary>
		/// コマンドを実行する
		/// </summary>
		/// <param name="scenario">現在のシナリオの情報を持ったクラス</param>
		/// <param name="dataList">コマンドに付帯するデータ。順番に出てくる</param>
		void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList);
	}
}
