/*
 * Parses an environment-sound stop command and, after the delay run by Scenario.Exec, passes the
 * entry named by ID in scenario.EnvSoundList to the sound manager's StopSe with the chosen
 * fade-out. The fade-out defaults to Scenario.EnvSoundStop_FadeOutTime.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// 環境音を停止するコマンド
		/// <summary>
		public class EnvSoundStopCommand : CommandInterface
		{
			public EnvSoundStopCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				string id = null;
				float fadeOutTime = scenario.EnvSoundStop_FadeOutTime;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.ENVSOUND_STOP_KEY key = (ScenarioFormat.ENVSOUND_STOP_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.ENVSOUND_STOP_KEY.ID:						id = value;									break;
						case ScenarioFormat.ENVSOUND_STOP_KEY.フェードアウト時間:				fadeOutTime = float.Parse(value);			break;
						case ScenarioFormat.ENVSOUND_STOP_KEY.実行遅延時間:					execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.ENVSOUND_STOP_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					GameMgr.GetIns().GetSoundMgr().StopSe(scenario.EnvSoundList[id], fadeOutTime);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
