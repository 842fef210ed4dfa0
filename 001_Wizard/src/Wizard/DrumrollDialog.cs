/*
 * A dialog that hosts a drumroll scroll and forwards creation requests to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Wizard
{
  public class DrumrollDialog : UIBase
  {
    [SerializeField] UtilityDrumrollScroll _drumroll;


    /// <summary>
    /// ドラムロール生成
    /// </summary>
    /// <param name="textList"></param>
    /// <param name="defaultIndex"></param>
    /// <param name="selectCallback"></param>
    /// <param name="createCallback"></param>
    public void CreateDrumroll(List<string> textList, int defaultIndex, Action<int> selectCallback, Action createCallback = null)
    {
      // The coroutine runs under this dialog's MonoBehaviour, so it stops if this object is
      // disabled or destroyed.
      StartCoroutine(_drumroll.CreateDrumrollScroll_Coroutine(textList, defaultIndex, selectCallback, createCallback));
    }
  }
}
