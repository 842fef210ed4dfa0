/*
 * Sends a country code string to the server; Parse adds nothing beyond the base return-code check.
 */
using System;

namespace Wizard
{
	public class CountryCodeSetTask : BaseTask
	{
		public CountryCodeSetTask()
		{
			type = ApiType.Type.CountryCodeSet;
		}

		public void SetParameter(string country_code)
		{
			var p = new CountryCodeSetTaskParam();
			p.country_code = country_code;
			Params = p;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}
			// Both branches return the same code, and success stores nothing.
			return (int)returnCode;
		}

		//送信パラメータ
		public class CountryCodeSetTaskParam : BaseParam
		{
			public string country_code;
		}
	}
}
