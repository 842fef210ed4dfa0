using System;
using Cute;
using LitJson;
using Xunit;

namespace Wizard.Tests.Cute
{
	public class CodecTests
	{
		[Fact]
		public void TheEncodingRoundTrips()
		{
			JsonData data = JsonMapper.ToObject("{\"a\":1,\"b\":[\"x\",2.5,true,null],\"c\":{\"d\":12345678901}}");
			string encoded = NetworkCodec.Encode(data);

			Assert.Equal(data.ToJson(), NetworkCodec.Decode(encoded).ToJson());
			Assert.NotEqual(encoded, NetworkCodec.Encode(data));
			Assert.Equal("ノード", CryptAES.decryptForNode(CryptAES.encryptForNode("ノード")));
			Assert.ThrowsAny<Exception>(() => NetworkCodec.Decode(Convert.ToBase64String(new byte[32])));
		}
	}
}
