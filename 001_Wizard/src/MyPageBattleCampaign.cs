/*
 * Shows the battle-win campaign on My Page. A coroutine waits for My Page data and hides the
 * object when no campaign is running. Otherwise it fills in the end time and the treasure-box
 * label and icon. Update then rechecks once per minute of estimated server time and hides the
 * object once the campaign end has passed.
 */
using UnityEngine;
using System.Collections;
using Wizard;
using static Wizard.Data;

/// <summary>
/// マイページ：キャンペーン情報表示
/// </summary>
public class MyPageBattleCampaign : MonoBehaviour
{
	/// <summary>期間表示ラベル</summary>
	[SerializeField]
	UILabel _timeLabel;
	/// <summary>宝箱表示ラベル</summary>
	[SerializeField]
	UILabel _boxLabel;
	/// <summary>宝箱表示スプライト</summary>
	[SerializeField]
	UISprite _boxSprite;

	/// <summary>１分の秒数</summary>
	const int SECONDS_PER_MINUTE		= 60;
	/// <summary>宝箱アイコンスプライト名</summary>
	const string BOX_SPRITE_NAME		= "box_campaign_";
	/// <summary>宝箱ラベル(狭幅)ラベル横幅</summary>
	const int BOX_NONE_LABEL_WIDTH		= 50;
	/// <summary>宝箱ラベル(通常幅)ラベル横幅</summary>
	const int BOX_LABEL_WIDTH			= 150;

	/// <summary>表示更新制御用タイマー</summary>
	float _updateTimer;

	/// <summary>
	/// Starts hidden so nothing shows while the loop below waits, one frame at a time, for My Page
	/// data to arrive.
	/// </summary>
	public System.Collections.IEnumerator Init()
	{
		gameObject.SetActive (false);

		while (null == Data.MyPage.data)		yield return 0;

		var campaignBattleWin = Data.MyPage.data.CampaignBattleWin;
		if (!campaignBattleWin.IsInSessionCampaign) {
			gameObject.SetActive (false);
			yield break;
		}

		gameObject.SetActive (true);

		_timeLabel.text = Data.SystemText.Get( "MyPage_0048", new string[] {
			ConvertTime.ToLocal( ConvertTime.UnixTimeToDateTime( campaignBattleWin.EndUnixTime), ConvertTime.FORMAT.TIME_DATE_LONG )
		});

		// With no box grade, the label is narrowed and shows boxes gotten out of the maximum;
		// otherwise it is widened for a fixed text.
		if ( campaignBattleWin.BoxGrade == BOX_GRADE.NONE) {
			_boxLabel.width = MyPageBattleCampaign.BOX_NONE_LABEL_WIDTH;
			_boxLabel.text = Data.SystemText.Get( "MyPage_0046", new string[] {
				campaignBattleWin.GetBoxNum.ToString(), campaignBattleWin.MaxBoxNum.ToString()
			});
			_boxSprite.spriteName = "box_campaign_00";
		} else {
			_boxLabel.width =  MyPageBattleCampaign.BOX_LABEL_WIDTH;
			_boxLabel.text = Data.SystemText.Get( "MyPage_0047" );
			// The grade's numeric value minus one becomes a two-digit suffix, so a grade value of
			// 3 gives "box_campaign_02".
			_boxSprite.spriteName = MyPageBattleCampaign.BOX_SPRITE_NAME + ((int)campaignBattleWin.BoxGrade-1).ToString( "00" );
		}

	}

	void Update()
	{
		if (null == Data.MyPage.data)	return;

		this._updateTimer -= Time.deltaTime;
		if (0.0f  <= this._updateTimer) return;
		var campaignBattleWin = Data.MyPage.data.CampaignBattleWin;
		// Estimates the current server time as the fetched server time plus seconds elapsed since
		// then. The next check waits for the next whole minute: 125 gives 125 % 60 = 5 and a
		// 55-second timer.
		double _updateTimerRemainder = Data.MyPage.data.ServerUnixTime + Time.realtimeSinceStartup - Data.MyPage.data.SinceTime;
		this._updateTimer = (float)(60.0 - _updateTimerRemainder % 60.0);

		// Once past the end time, the campaign is told it finished and the object is deactivated,
		// which also stops this Update.
		if (_updateTimerRemainder > Wizard.Data.MyPage.data.CampaignBattleWin.EndUnixTime) { 
			campaignBattleWin.OnFinishCanpaignTime();
			gameObject.SetActive(false);
		}
	}

}
