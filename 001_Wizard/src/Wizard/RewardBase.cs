/*
 * Rewards build up in _rewardList through the AddReward overloads, which all lead into the type,
 * id and count form, and through AddStoryReward, which copies the selected story's rewards.
 * EndCreate clones the hidden template once for each entry under the grid, then repositions the
 * grid. SetCardDetailUI must be called before EndCreate for card items to get a click handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	using Reward = Wizard.Scripts.Network.Data.TaskData.Arena.Reward;

	/// <summary>
	/// 受け取った報酬の一覧表示
	/// Rewards are gathered with AddReward and laid out, one item a reward, by EndCreate. An item
	/// shows the goods' icon, name and count; a card item opens the card detail when one is set.
	/// </summary>
	public class RewardBase : MonoBehaviour
	{
		private class RewardEntry
		{
			public UserGoods.Type Type;
			public long Id;
			public int Num;
		}

		[SerializeField]
		private UIGrid _grid;
		[SerializeField]
		private GameObject _itemTemplate;
		[SerializeField]
		private UILabel _rewardLabel;

		private readonly List<RewardEntry> _rewardList = new List<RewardEntry>();
		private CardDetailUI _cardDetailUI;

		public void AddReward(UserGoods.Type type, long id, int num)
		{
			_rewardList.Add(new RewardEntry { Type = type, Id = id, Num = num });
		}

		public void AddReward(ReceivedReward reward)
		{
			AddReward((UserGoods.Type)reward.Type, reward.UserGoodsId, reward.Num);
		}

		public void AddReward(Wizard.Scripts.Network.Data.TaskData.Arena.Reward reward)
		{
			AddReward(reward.UserGoodsData.GoodsType, reward.UserGoodsData.Id, reward.num);
		}

		/// <summary>
		/// 選んでいるストーリーの章のクリア報酬を足す
		/// </summary>
		public void AddStoryReward()
		{
			var story = AreaSelectUI.SelectStoryInfoData;
			// With no selected story or no reward list, nothing is added.
			if (story == null || story.reward == null)
			{
				return;
			}
			foreach (var reward in story.reward)
			{
				AddReward((UserGoods.Type)reward.reward_type, reward.RewardUserGoodsId, reward.reward_number);
			}
		}

		/// <summary>
		/// 「報酬」の見出しを出すか
		/// </summary>
		public void SetActiveRewardLabel(bool isActive)
		{
			_rewardLabel.gameObject.SetActive(isActive);
		}

		public void SetCardDetailUI(CardDetailUI cardDetailUI)
		{
			_cardDetailUI = cardDetailUI;
		}

		/// <summary>
		/// 足した報酬を並べる
		/// </summary>
		public void EndCreate()
		{
			// The template stays hidden, and each clone is switched on below, so only the clones
			// show.
			_itemTemplate.SetActive(false);
			foreach (var reward in _rewardList)
			{
				var item = NGUITools.AddChild(_grid.gameObject, _itemTemplate);
				item.SetActive(true);
				// Labels are taken in order, inactive ones included: the first gets the name and
				// the second the count, such as ×3. Any further labels are left as they are in the
				// template.
				var labels = item.GetComponentsInChildren<UILabel>(true);
				if (labels.Length > 0)
				{
					labels[0].text = UserGoods.getUserGoodsName(reward.Type, reward.Id);
				}
				if (labels.Length > 1)
				{
					labels[1].text = "×" + reward.Num;
				}
				var texture = item.GetComponentInChildren<UITexture>(true);
				// Only Item rewards load an icon here; other types keep the template's texture.
				if (texture != null && reward.Type == UserGoods.Type.Item)
				{
					var resourcesManager = Cute.Toolbox.ResourcesManager;
					string path = resourcesManager.GetAssetTypePath(UserGoods.GetUserGoodsImageName(reward.Type, reward.Id), Cute.ResourcesManager.AssetLoadPathType.Item, true);
					texture.mainTexture = resourcesManager.LoadObject<Texture>(path);
				}
				if (reward.Type == UserGoods.Type.Card && _cardDetailUI != null)
				{
					// The handler passes the clicked item object, not the reward entry.
					UIEventListener.Get(item).onClick = obj => _cardDetailUI.ShowCardDetail(obj);
				}
			}
			// Lays out the new children once all of them have been added.
			_grid.Reposition();
		}
	}
}
