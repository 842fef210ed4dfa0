/*
 * Turns the parts of the mulligan screen on and off. MulliganPhaseBase calls Show with Normal at
 * setup and the three Hide methods at teardown. Any object field may be left unassigned, since
 * every change goes through the null-checking SetActive or a null check on SubmitBtn.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The mulligan screen of the battle scene: title, the zones to keep or return cards, the submit
	/// button, the timer, and each side's "ready" mark.
	/// </summary>
	public class MulliganInfoControl : MonoBehaviour
	{
		/// <summary>
		/// Show hides the submit button for Watch and shows it for Normal.
		/// </summary>
		public enum ViewType
		{
			Normal,
			Watch,
		}

		public GameObject MulliganTitle;
		public GameObject CenterUI;
		public GameObject OpponentCenterUI;
		public GameObject TimerUI;
		public GameObject PlayerReadyMark;
		public GameObject OpponentReadyMark;
		public UIWidget AbandonZonePlayer;
		public UIButton SubmitBtn;

		public ViewType CurrentViewType { get; private set; }
		public bool IsPlayerReady { get; private set; }
		public bool IsOpponentReady { get; private set; }

		/// <summary>
		/// Raised when the mulligan screen opens.
		/// </summary>
		public event Action OnStartMulligan;

		/// <summary>
		/// The timer is not shown here; ShowTimerUI does that separately.
		/// </summary>
		public void Show(ViewType viewType)
		{
			CurrentViewType = viewType;
			ShowMulliganUI();
			if (SubmitBtn != null)
			{
				SubmitBtn.gameObject.SetActive(viewType == ViewType.Normal);
			}
			if (OnStartMulligan != null)
			{
				OnStartMulligan();
			}
		}

		public void ShowMulliganUI()
		{
			SetActive(MulliganTitle, true);
			SetActive(CenterUI, true);
			SetActive(OpponentCenterUI, true);
		}

		public void ShowTimerUI()
		{
			SetActive(TimerUI, true);
		}

		public void HideMulliganTitle()
		{
			SetActive(MulliganTitle, false);
		}

		/// <summary>
		/// This hides the timer too, so ShowTimerUI must be called again to bring it back.
		/// </summary>
		public void HideMulliganCenterUI()
		{
			SetActive(CenterUI, false);
			SetActive(TimerUI, false);
		}

		public void HideMulliganOpponentCenterUI()
		{
			SetActive(OpponentCenterUI, false);
		}

		public UIWidget GetAbandonZonePlayer()
		{
			return AbandonZonePlayer;
		}

		/// <summary>
		/// Disabling submit keeps a ready player from submitting again. The ready flags are never
		/// set back to false in this class.
		/// </summary>
		public void SetPlayerReady()
		{
			IsPlayerReady = true;
			SetActive(PlayerReadyMark, true);
			if (SubmitBtn != null)
			{
				SubmitBtn.isEnabled = false;
			}
		}

		public void SetOpponentReady()
		{
			IsOpponentReady = true;
			SetActive(OpponentReadyMark, true);
		}

		static void SetActive(GameObject target, bool active)
		{
			if (target != null)
			{
				target.SetActive(active);
			}
		}
	}
}
