/*
 * Fills one list row either from a mission or from an item history entry. Both paths share the
 * name, progress and separator fields and end in SetReward. SetReward always clears the old icon
 * and loads a new one only for item rewards. SetMission leaves the gauge root as it is, so a row
 * that showed a history item keeps its gauge hidden until SetActiveGaugeUI(true) is called.
 */
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData;

/// <summary>
/// ミッション・獲得履歴の1行 (名前、進み具合のゲージ、報酬のアイコンと数)
/// The reward icon is loaded through the given resource handler.
/// </summary>
public class AchievementWindowBase : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelName;
	[SerializeField]
	private UILabel _labelProgress;
	[SerializeField]
	private UILabel _labelRewardNum;
	[SerializeField]
	private UITexture _textureReward;
	[SerializeField]
	private UISprite _spriteGauge;
	[SerializeField]
	private GameObject _gaugeRoot;
	[SerializeField]
	private GameObject _separatorLineObj;

	/// <summary>
	/// ミッションの期間 (出さない画面は消す)
	/// </summary>
	public UILabel _labelMissionPeriod;

	/// <param name="isDispPeriod">期間を出すか</param>
	/// <param name="isDispSeparatorLine">下に区切り線を出すか</param>
	public void SetMission(UserMission mission, ResourceHandler resourceHandler, bool isDispPeriod = true, bool isDispSeparatorLine = true)
	{
		_labelName.text = mission.mission_name;
		// The progress is capped at the target. For example, total 7 with require 5 shows "5/5"
		// and a full gauge.
		int count = Mathf.Min(mission.total_count, mission.require_number);
		_labelProgress.text = count + "/" + mission.require_number;
		// A target of 0 or below gives an empty gauge instead of a division by zero.
		_spriteGauge.fillAmount = mission.require_number > 0 ? count / (float)mission.require_number : 0f;
		_labelMissionPeriod.gameObject.SetActive(isDispPeriod);
		_separatorLineObj.SetActive(isDispSeparatorLine);
		SetReward((UserGoods.Type)mission.reward_type, mission.RewardUserGoodsId, mission.reward_number, resourceHandler);
	}

	public void SetHistoryItem(ItemAcquireHistory history, bool isDispSeparatorLine, ResourceHandler resourceHandler)
	{
		// The history message wins; an empty one falls back to the goods name for the reward type
		// and ID.
		_labelName.text = string.IsNullOrEmpty(history.Message) ? UserGoods.getUserGoodsName(history.RewardType, history.RewardId) : history.Message;
		// On a history row the progress label shows the acquisition time instead of a count.
		_labelProgress.text = ConvertTime.ToLocal(history.AcquireTime, ConvertTime.FORMAT.TIME_DATE_LONG);
		_labelMissionPeriod.gameObject.SetActive(false);
		SetActiveGaugeUI(false);
		_separatorLineObj.SetActive(isDispSeparatorLine);
		SetReward(history.RewardType, history.RewardId, history.RewardNum, resourceHandler);
	}

	public void SetActiveGaugeUI(bool isActive)
	{
		_gaugeRoot.SetActive(isActive);
	}

	private void SetReward(UserGoods.Type type, long id, int num, ResourceHandler resourceHandler)
	{
		_labelRewardNum.text = "×" + num;
		// The icon is cleared first, so a reused row never keeps the previous reward's texture,
		// and non-item rewards end with no texture.
		_textureReward.mainTexture = null;
		if (type != UserGoods.Type.Item)
		{
			return;
		}
		var resourcesManager = Cute.Toolbox.ResourcesManager;
		string imageName = UserGoods.GetUserGoodsImageName(type, id);
		// The path built with false is the one registered with the handler. The texture itself is
		// loaded through the path built with true once the handler calls back.
		string loadPath = resourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item, false);
		resourceHandler.Add(loadPath, () =>
		{
			_textureReward.mainTexture = resourcesManager.LoadObject<Texture>(resourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item, true));
		});
	}
}
