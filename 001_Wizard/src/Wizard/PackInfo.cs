/*
 * HeaderData subtype that holds a list of PackConfig entries, created empty and exposed without a
 * setter.
 */
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard
{
	public class PackInfo : HeaderData
	{
		private List<PackConfig> m_dataList = new List<PackConfig>();

		public List<PackConfig> dataList {
			get {
				return this.m_dataList;
			}
		}
	}
}
