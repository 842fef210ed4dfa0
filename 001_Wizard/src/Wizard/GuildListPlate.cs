/*
 * Fills one guild row: the emblem, name, member count, activity and join condition text, plus one
 * or two buttons. SetLayout hides or shows the left button and re-anchors the member-count and
 * join-condition labels to the right button when only it is shown, or to the left button when both
 * are.
 */
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GuildListPlate : MonoBehaviour
	{
		[SerializeField]
		private UITexture		_textureEmblem		= null;

		[SerializeField]
		private UILabel		_labelGuildName		= null;

		[SerializeField]
		private UILabel		_labelMemberNum		= null;

		[SerializeField]
		private UILabel		_labelActivityType	= null;

		[SerializeField]
		private UILabel		_labelJoinCondition	= null;

		[SerializeField]
		private UIButton		_btnRight			= null;

		[SerializeField]
		private UILabel		_labelRightButton	= null;

		[SerializeField]
		private UIButton		_btnLeft			= null;

		[SerializeField]
		private UILabel		_labelLeftButton	= null;

		public enum PlateLayout
		{
			/// <summary>
			/// Only the right button is shown.
			/// </summary>
			ONE_BUTTON,
			/// <summary>
			/// Both the left and right buttons are shown.
			/// </summary>
			TWO_BUTTON,
		}

		public void SetLayout(PlateLayout layout)
		{
			switch (layout)
			{
			case PlateLayout.ONE_BUTTON:

				_btnLeft.gameObject.SetActive(false);
				// The left label is emptied here; for TWO_BUTTON it is filled by SetLeftButton
				// instead.
				_labelLeftButton.text = string.Empty;

				// Both anchor sides point at the same button; ResetAndUpdateAnchors then
				// re-applies the anchors so the change takes effect immediately.
				_labelMemberNum.leftAnchor.target		= _btnRight.transform;
				_labelMemberNum.rightAnchor.target	= _btnRight.transform;
				_labelMemberNum.ResetAndUpdateAnchors();

				_labelJoinCondition.leftAnchor.target	= _btnRight.transform;
				_labelJoinCondition.rightAnchor.target	= _btnRight.transform;
				_labelJoinCondition.ResetAndUpdateAnchors();

				break;

			case PlateLayout.TWO_BUTTON:

				_btnLeft.gameObject.SetActive(true);

				_labelMemberNum.leftAnchor.target		= _btnLeft.transform;
				_labelMemberNum.rightAnchor.target	= _btnLeft.transform;
				_labelMemberNum.ResetAndUpdateAnchors();

				_labelJoinCondition.leftAnchor.target	= _btnLeft.transform;
				_labelJoinCondition.rightAnchor.target	= _btnLeft.transform;
				_labelJoinCondition.ResetAndUpdateAnchors();

				break;
			}
		}

		public void SetRightButton(string labelText, System.Action onClick, bool isDisable = false)
		{
			// Old handlers are cleared so a reused row does not also invoke a previous guild's
			// action.
			_btnRight.onClick.Clear();
			_labelRightButton.text = labelText;
			_btnRight.onClick.Add(new EventDelegate(() =>
			{
				onClick.Call();
			}));
			// isDisable only greys the button; the click handler is still attached.
			UIManager.SetObjectToGrey(_btnRight.gameObject, isDisable);
		}

		public void SetLeftButton(string labelText, System.Action onClick, bool isDisable = false)
		{
			_btnLeft.onClick.Clear();
			_labelLeftButton.text = labelText;
			_btnLeft.onClick.Add(new EventDelegate(() =>
			{
				onClick.Call();
			}));
			UIManager.SetObjectToGrey(_btnLeft.gameObject, isDisable);			
		}

		public void SetGuildInfoText(GuildDetailInfo guildInfo, GuildInfo.GuildCommon guildCommon)
		{
			// ЕюБл
			var emblemPath	= ResourcesManager.GetAssetTypePath(guildInfo.GuildEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S);
			// The small emblem is loaded synchronously by path, unlike the grouped async loads
			// used for user assets.
			_textureEmblem.mainTexture = ResourcesManager.LoadObject(emblemPath) as Texture;


			_labelGuildName.text		= guildInfo.GuildName;

			// Example: 12 members with a maximum of 30 pass "12" and "30" as the two arguments of
			// the Guild_0005 text.
			_labelMemberNum.text		= Data.SystemText.Get("Guild_0005", guildInfo.MemberNum.ToString(), guildCommon.MaxMemberNum.ToString()) ;
			_labelActivityType.text		= guildInfo.GetActivityText();
			_labelJoinCondition.text	= guildInfo.GetJoinConditionText();
		}
	}
}
