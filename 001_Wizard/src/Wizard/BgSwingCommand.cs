/*
 * Reads a background-swing command from key/value pairs and, after the delay run by Scenario.Exec,
 * starts the swing on the scenario UI. The swing values come only from the entry in
 * scenario.SwingBgDataList named by the ID key, and that entry is looked up while parsing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		public class BgSwingCommand : CommandInterface
		{
			public BgSwingCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				int? times = null;
				float? cycleTime = null;
				float? vectorX = null;
				float? vectorY = null;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.SWING_BG_KEY key = (ScenarioFormat.SWING_BG_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.SWING_BG_KEY.ID:
							// データを参照してデータをまとめて扱う
							var dataDic = scenario.SwingBgDataList;
							var data = dataDic[value];
							times	 = data.Times;
							cycleTime= data.CycleTime;
							vectorX	 = data.VectorX;
							vectorY	 = data.VectorY;
							break;
						case ScenarioFormat.SWING_BG_KEY.実行遅延時間:				execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.SWING_BG_KEY.実行遅延遷移時キャンセル:	isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					// times and the other values are set only by the ID case, so without an ID
					// .Value throws InvalidOperationException when the delegate runs.
					scenarioUI.StartSwingBg(times.Value, cycleTime.Value, vectorX.Value, vectorY.Value);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
