/*
 * Shows one message line at once, without the delay that the other commands pass through
 * Scenario.Exec. The message ID selects the position, speaker name and front character from
 * scenario.MessageList. The text key is a logical name mapped through IndividualTextList to the
 * shown string, and the result of SetMessage is stored on the scenario.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard{
	namespace ScenarioCommand{
		/// <summary>
		/// メッセージを出すコマンド
		/// <summary>
		public class MessageCommand : CommandInterface
		{
			public MessageCommand(){
			}
			/// <summary>
			/// 実行
			/// <summary>
			public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
			{
				// コマンドのデータ
				string id = null;		// データをまとめたもの
				string text = null;
				int spd = scenario.MessageSpeed;
				// データ取り出し
				for(int i = 0; i < dataList.Count; i += 2){
					ScenarioFormat.MESSAGE_KEY key = (ScenarioFormat.MESSAGE_KEY)int.Parse(dataList[i]);
					string value = dataList[i+1];
					switch(key){
						case ScenarioFormat.MESSAGE_KEY.ID:				id = value;					break;
						case ScenarioFormat.MESSAGE_KEY.内容:	text = value;				break;
						case ScenarioFormat.MESSAGE_KEY.スピード:		spd = int.Parse(value);		break;
					}
				}
				// コマンドを実行する
				if(text == null){
					return;
				}
				Wizard.ScenarioData.MessageData messageData = scenario.MessageList[id];
				// 名前を表示する
				string nameText = messageData.Name;
				string personalName = null;
				// A lookup that misses leaves personalName or individual null, and that null is
				// passed on to SetMessage.
				scenario.NameTextList.TryGetValue(nameText, out personalName);
				// メッセージを表示
				// 論理名をもとに文字列に変更するよ
				string individual = null;
				scenario.IndividualTextList.TryGetValue(text, out individual);
				scenario.NowMessageVoicePlayButton = scenarioUI.SetMessage(messageData.Pos, personalName, individual, spd);
				// メッセージキャラ前
				string frontCharaID = messageData.CharaId;
				// The marker - means no front character. Otherwise the front character and every
				// other character in its group get their layers set: the front one to 前 and the
				// rest to 後, while other groups are left untouched. For example, with group A
				// holding x and y and x at the front, x becomes 前 and y becomes 後.
				if(frontCharaID != "-"){
					var charaList = scenario.CharaList;
					var group = charaList[frontCharaID].Group;
					foreach(var key in charaList.Keys){
						var chara = charaList[key];
						if(chara.Group == group){
							chara.SetLayer( (key == frontCharaID)? ScenarioFormat.CHARA_LAYER.前 : ScenarioFormat.CHARA_LAYER.後);
						}
					}
				}
			}
		}
	}
}
