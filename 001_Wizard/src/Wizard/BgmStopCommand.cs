/*
 * Parses a BGM stop command and stops the music through the sound manager after the delay run by
 * Scenario.Exec. Only the fade-out time, the delay and the cancel flag are read, and the stop call
 * gets null as its first argument.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// BGMを停止するコマンド
		/// <summary>
		public class BgmStopCommand : CommandInterface
		{
			public BgmStopCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				float fadeOutTime = scenario.BgmStop_FadeOutTime;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.BGM_STOP_KEY key = (ScenarioFormat.BGM_STOP_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.BGM_STOP_KEY.フェードアウト時間:			fadeOutTime = float.Parse(value);			break;
						case ScenarioFormat.BGM_STOP_KEY.実行遅延時間:				execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.BGM_STOP_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					GameMgr.GetIns().GetSoundMgr().StopBGM(null, fadeOutTime);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
