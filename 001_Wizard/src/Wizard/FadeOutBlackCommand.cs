/*
 * Parses a fade-out-to-black command and calls ScenarioUI.FadeOut_Black with the given duration
 * once the delay run by Scenario.Exec ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// 暗転フェードアウトさせる
		/// <summary>
		public class FadeOutBlackCommand : CommandInterface
		{
			public FadeOutBlackCommand(){
			}
			/// <summary>
			/// 実行
			/// <summary>
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				float? time = null;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.FADEOUT_KEY key = (ScenarioFormat.FADEOUT_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];		
					switch(key){
						case ScenarioFormat.FADEOUT_KEY.時間:							time = float.Parse(value);				break;
						case ScenarioFormat.FADEOUT_KEY.実行遅延時間:					execDelayTime = float.Parse(value);			break;
						case ScenarioFormat.FADEOUT_KEY.実行遅延遷移時キャンセル:		isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					scenarioUI.FadeOut_Black(time.Value);
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
