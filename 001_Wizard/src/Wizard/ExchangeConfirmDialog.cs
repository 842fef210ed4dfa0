/*
 * Shows the three text lines of an exchange confirmation, and SetText replaces the two main labels
 * and the sub label in one call.
 */
using UnityEngine;
using Wizard;

namespace Wizard
{
  public class ExchangeConfirmDialog : MonoBehaviour
  {
    [SerializeField] UILabel _exchangeConfirmLabelMainFirst;
    [SerializeField] UILabel _exchangeConfirmLabelMainSecond;
    [SerializeField] UILabel _exchangeConfirmLabelSub;

    public void SetText(string mainTextFirst, string mainTextSecond, string subText)
    {
      _exchangeConfirmLabelMainFirst.text = mainTextFirst;
      _exchangeConfirmLabelMainSecond.text = mainTextSecond;
      _exchangeConfirmLabelSub.text = subText;
    }
  }
}
