/*
 * Starts the ending playback on the scenario UI once the delay run by Scenario.Exec ends. Only the
 * delay and its cancel-on-transition flag are read, and the command carries no other data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// エンディング動画を再生する
		/// <summary>
		public class EndingPlayCommand : CommandInterface
		{
			public EndingPlayCommand(){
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
					ScenarioFormat.ENDING_PLAY_KEY key = (ScenarioFormat.ENDING_PLAY_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.ENDING_PLAY_KEY.実行遅延時間:				execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.ENDING_PLAY_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					scenarioUI.PlayEnding();
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
