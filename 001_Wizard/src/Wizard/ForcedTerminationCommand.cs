/*
 * Ends the scenario early: after the delay run by Scenario.Exec, it asks the scenario UI to change
 * to the next scene. It passes Se.TYPE.NONE and UIManager.ViewScene.None, and only delay settings
 * are read from the data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		///  強制終了される
		/// <summary>
		public class ForcedTerminationCommand : CommandInterface
		{
			public ForcedTerminationCommand(){
			}
			/// <summary>
			/// 実行
			/// <summary>
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.FORCED_TERMINATION_KEY key = (ScenarioFormat.FORCED_TERMINATION_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.FORCED_TERMINATION_KEY.実行遅延時間:				execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.FORCED_TERMINATION_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					//遷移
					scenarioUI.ChangeNextScene(Se.TYPE.NONE, UIManager.ViewScene.None);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
