/*
 * Parses a BGM cross-fade command and hands the sound manager's cross-fade call to Scenario.Exec,
 * which runs it after the given delay. Both fade times start from scenario-wide defaults and
 * change only when their keys appear, and the start position defaults to 0 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// BGMを再生するコマンド
		/// <summary>
		public class BgmCrossFadeCommand : CommandInterface
		{
			public BgmCrossFadeCommand(){
			}
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				string id = null;
				float startPos = 0;
				float fadeOutTime = scenario.BgmCrossFade_FadeOutTime;
				float fadeInTime = scenario.BgmCrossFade_FadeInTime;
				float execDelayTime = 0.0f;
				bool isCancelDelayExecOnTrans = false;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.BGM_CROSSFADE_KEY key = (ScenarioFormat.BGM_CROSSFADE_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.BGM_CROSSFADE_KEY.ID:					id = value;						break;
						case ScenarioFormat.BGM_CROSSFADE_KEY.開始位置:				startPos = float.Parse(value);			break;
						case ScenarioFormat.BGM_CROSSFADE_KEY.フェードアウト時間:	fadeOutTime = float.Parse(value);		break;
						case ScenarioFormat.BGM_CROSSFADE_KEY.フェードイン時間:		fadeInTime = float.Parse(value);		break;
						case ScenarioFormat.BGM_CROSSFADE_KEY.実行遅延時間:			execDelayTime = float.Parse(value);		break;
						case ScenarioFormat.BGM_CROSSFADE_KEY.実行遅延遷移時キャンセル:	isCancelDelayExecOnTrans = int.Parse(value) == 0;break;	// 0がキャンセル
					}
				}
				// コマンドを実行する
				Timer.OnEndDelegate onTimerEnd = delegate(){
					// The track is looked up in BgmList only when the delegate runs. startPos is
					// truncated to whole milliseconds, so 2.5 s becomes 2500 and 0.0017 s becomes
					// 1.
					GameMgr.GetIns().GetSoundMgr().PlayCrossFadeBGM(scenario.BgmList[id], fadeOutTime, fadeInTime, ((long)(startPos * 1000)));			// 秒 -> ミリ秒
				};
				scenario.Exec(execDelayTime, onTimerEnd, isCancelDelayExecOnTrans);
			}
		}
	}
}
