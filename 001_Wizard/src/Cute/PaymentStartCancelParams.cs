/*
 * Nested payment and error objects that make up the post body, both created with empty or zero
 * defaults so SetParameter can assign fields directly.
 */
namespace Cute
{
	public class PaymentStartCancelParams : PostParams
	{
		public Payment payment = new Payment();
		public PaymentError error = new PaymentError();
		public class PaymentError
		{
			public string message = string.Empty;
		}
		public class Payment
		{
			public int isalertagree = 0;
			public int isalertactive = 0;
			public string product_id = string.Empty;
			public string price = string.Empty;
			public string currency_code = string.Empty;
		}
	}
}
