/*
 * Holds skin purchase data as a list of per-series entries, returned by reference and starting
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase {
	public class SkinPurchaseInfo
	{
		private List<SkinSeriesPurchaseInfo> _SeriesList = new List<SkinSeriesPurchaseInfo>();
		public List<SkinSeriesPurchaseInfo> seriesList { get { return _SeriesList; }}
	}
}
