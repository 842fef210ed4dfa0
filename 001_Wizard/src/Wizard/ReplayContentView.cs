/*
 * Renders one replay entry. It shows the opponent's class name, icon and player name, and a
 * description built from battle mode, own class and local start time. It also shows a win or lose
 * label, a format icon and label, and the opponent's emblem and country flag. SetData runs every
 * part in order, clearing the textures first, while the parts stay public so that text and
 * textures can be filled at different times.
 */
using UnityEngine;

namespace Wizard
{
	public class ReplayContentView : MonoBehaviour
	{
		[SerializeField] private UITexture _emblemTexture = null;
		[SerializeField] private UITexture _countoryTexture = null;
		[SerializeField] private UILabel _nameLabel = null;
		[SerializeField] private UILabel _descriptionLabel = null;

		[SerializeField] private UILabel _classNameLabel = null;
		[SerializeField] private UISprite _classIconSprite = null;
		[SerializeField] private UILabel _winLabel = null;
		[SerializeField] private UILabel _loseLabel = null;

		[SerializeField] private UISprite _formatIconSprite = null;
		[SerializeField] private UILabel _formatLabel = null;
		
		public void SetData(ReplayInfoItem item)
		{
			ClearTexture();
			SetOpponentPlayerInfo(item);
			SetBattleInfo(item);
			SetTexture(item);
		}

		public void ClearTexture()
		{
			_emblemTexture.mainTexture = null;
			_countoryTexture.mainTexture = null;
		}

		public void SetOpponentPlayerInfo(ReplayInfoItem item)
		{
			this._classNameLabel.text = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(item.opponent_class_id);
			// opponent_class_id is cast to ClanType for both the label styling and the icon
			// sprite, so it has to match that enum's values.
			ClassCharaPrm.SetClassLabelSetting(this._classNameLabel, (CardBasePrm.ClanType)item.opponent_class_id);
			this._classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName((CardBasePrm.ClanType)item.opponent_class_id);
			this._nameLabel.text = item.opponent_name;
		}
		
		public void SetBattleInfo(ReplayInfoItem item)
		{
			string battleModeName = GameMgr.GetIns().GetDataMgr().GetBattleNameFromMatchType(item.battle_type);
			string classCharacterName = GameMgr.GetIns().GetDataMgr().GetClanNameByKey(item.class_id);
			string battleStartDateTime = ConvertTime.ToLocal(item.battle_start_time, ConvertTime.FORMAT.TIME_DATE_SHORT);
			_descriptionLabel.text = Data.SystemText.Get("Dia_Replay_002", new string[]{battleModeName, classCharacterName, battleStartDateTime});

			// Exactly one of the win and lose labels is active.
			_winLabel.gameObject.SetActive(item.is_win);
			_loseLabel.gameObject.SetActive(!item.is_win);

			// Format.Max hides both format widgets, and HoFOnlyMenu shows only a fixed label with
			// no icon. Every other format takes its icon and name from FormatBehaviorManager.
			if (item.BattleFormat == Format.Max)
			{
				_formatIconSprite.gameObject.SetActive(false);
				_formatLabel.gameObject.SetActive(false);
			}
			else if (item.BattleFormat == Format.HoFOnlyMenu)
			{
				_formatIconSprite.gameObject.SetActive(false);
				_formatLabel.gameObject.SetActive(true);
				_formatLabel.text = Data.SystemText.Get("Colosseum_0108");
			}
			else
			{
				_formatIconSprite.gameObject.SetActive(true);
				_formatLabel.gameObject.SetActive(true);
				_formatIconSprite.spriteName = FormatBehaviorManager.GetDefaultBehaviour(item.BattleFormat).SmallIconSpriteName;
				_formatLabel.text = FormatBehaviorManager.GetFormatName(item.BattleFormat);
			}
		}
		
		public void SetTexture(ReplayInfoItem item)
		{
			// Textures are read synchronously with LoadObject; ReplayDialogContent waits until
			// both paths are loaded before calling this. Without a country code, the flag keeps
			// whatever texture it already had, which is null after ClearTexture.
			string emblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_emblem_id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, true);
			_emblemTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(emblemPath, true);

			if (!string.IsNullOrEmpty(item.opponent_country_code))
			{
				string countoryPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.opponent_country_code, Cute.ResourcesManager.AssetLoadPathType.Country_S, true);
				_countoryTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(countoryPath, true);
			}
		}
	}
}
