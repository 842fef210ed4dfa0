/*
 * Confirmation content shown before paying an arena entry with crystals, a ticket or rupies. Each
 * Set method activates only its currency's confirm and have sprites, computes the balance after
 * payment, formats the use and after texts from currency-specific text ids, and hands everything
 * to SetLabelText. ArenaEntryDialogBase calls one of them on each freshly instantiated copy.
 */
using UnityEngine;

namespace Wizard
{
	public class ArenaBuyDialog : MonoBehaviour
	{
		[SerializeField]
		private UISprite m_SpriteConfirmClystal = null;

		[SerializeField]
		private UISprite m_SpriteHaveClystal = null;

		[SerializeField]
		private UISprite m_SpriteConfirmRupy = null;

		[SerializeField]
		private UISprite m_SpriteHaveRupy = null;

		[SerializeField]
		private UISprite m_SpriteConfirmTicket = null;

		[SerializeField]
		private UISprite m_SpriteHaveTicket = null;

		[SerializeField]
		private UILabel m_LabelUseItemCnt = null;

		[SerializeField]
		private UILabel m_LabelBuyPack = null;

		[SerializeField]
		private UILabel m_LabelItemName = null;

		[SerializeField]
		private UILabel m_LabelBeforeItemCnt = null;

		[SerializeField]
		private UILabel m_LabelAfterItemCnt = null;

		public void SetClystalConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId)
		{
			m_SpriteConfirmClystal.gameObject.SetActive(true);
			m_SpriteHaveClystal.gameObject.SetActive(true);
			m_SpriteConfirmRupy.gameObject.SetActive(false);
			m_SpriteHaveRupy.gameObject.SetActive(false);
			m_SpriteConfirmTicket.gameObject.SetActive(false);
			m_SpriteHaveTicket.gameObject.SetActive(false);

			// Balance after payment: owning 10 and using 3 shows 7.
			int afterCnt = haveItemCnt - useItemNum;

			string strUseCnt = Data.SystemText.Get("Shop_0091", new string[] { useItemNum.ToString() });
			string strAfterCnt = Data.SystemText.Get("Shop_0055", new string[] { afterCnt.ToString() });

			SetLabelText(Data.SystemText.Get("Common_0201"), strUseCnt, strAfterCnt, haveItemCnt, arenaModeNameId);
		}

		public void SetTicketConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId, string ticketSpriteName)
		{
			m_SpriteConfirmClystal.gameObject.SetActive(false);
			m_SpriteHaveClystal.gameObject.SetActive(false);
			m_SpriteConfirmRupy.gameObject.SetActive(false);
			m_SpriteHaveRupy.gameObject.SetActive(false);
			m_SpriteConfirmTicket.gameObject.SetActive(true);
			m_SpriteHaveTicket.gameObject.SetActive(true);
			// Both ticket sprites take the caller's sprite name, so one prefab serves different
			// ticket kinds.
			m_SpriteConfirmTicket.spriteName = ticketSpriteName;
			m_SpriteHaveTicket.spriteName = ticketSpriteName;

			int afterCnt = haveItemCnt - useItemNum;

			string strUseCnt = Data.SystemText.Get("Shop_0042", new string[] { useItemNum.ToString() });
			string strAfterCnt = Data.SystemText.Get("Shop_0054", new string[] { afterCnt.ToString() });

			SetLabelText(Data.SystemText.Get("Common_0114"), strUseCnt, strAfterCnt, haveItemCnt, arenaModeNameId);
		}

		public void SetRupyConfirmDialog(int useItemNum, int haveItemCnt, string arenaModeNameId)
		{
			m_SpriteConfirmClystal.gameObject.SetActive(false);
			m_SpriteHaveClystal.gameObject.SetActive(false);
			m_SpriteConfirmRupy.gameObject.SetActive(true);
			m_SpriteHaveRupy.gameObject.SetActive(true);
			m_SpriteConfirmTicket.gameObject.SetActive(false);
			m_SpriteHaveTicket.gameObject.SetActive(false);

			int afterCnt = haveItemCnt - useItemNum;

			string strUseCnt = Data.SystemText.Get("Shop_0090", new string[] { useItemNum.ToString() });
			string strAfterCnt = Data.SystemText.Get("Shop_0056", new string[] { afterCnt.ToString() });

			SetLabelText(Data.SystemText.Get("Common_0115"), strUseCnt, strAfterCnt, haveItemCnt, arenaModeNameId);
		}


		/// <summary>
		/// The before count is formatted here from the raw integer; the use and after texts arrive
		/// already formatted.
		/// </summary>
		private void SetLabelText(string itemName ,string useItemNumText, string afterItemNum, int haveItemCnt, string arenaModeNameId)
		{
			SystemText systemText = Data.SystemText;

			m_LabelUseItemCnt.text = useItemNumText;
			// arenaModeNameId is a text id, resolved through SystemText here.
			m_LabelBuyPack.text = systemText.Get(arenaModeNameId);
			m_LabelItemName.text = itemName;
			m_LabelBeforeItemCnt.text = haveItemCnt.ToString();
			m_LabelAfterItemCnt.text = afterItemNum;
		}
	}
}
