using System.Reflection;
using UnityEngine;
using Xunit;

public class ChecksumTests
{
	[Fact]
	public void RequestChecksumIsLowercaseHexMd5OfUtf8FieldsThenKey()
	{
		Engine.Reset();
		GetWWWCrypt www = new GameObject("GetWWWCryptContainer").AddComponent<GetWWWCrypt>();
		www.CryptoKey = "secret";
		MethodInfo getCheckSum = typeof(GetWWWCrypt).GetMethod("GetCheckSum", BindingFlags.NonPublic | BindingFlags.Instance);

		// md5 of the UTF-8 bytes of "pnj=Zoé&scene=2&secret"
		Assert.Equal("69523a0eebfb821e7514ee3efec68408", getCheckSum.Invoke(www, new object[] { "pnj=Zoé&scene=2&" }));
	}
}
