// Stand-in for the AndroidProtector integrity plug-in: every check refuses. GetHash gives a keyed hash of
// a verdict, and each check answers with the hash of "false", so no check ever equals GetHash("true", key).
using System;
using System.Security.Cryptography;
using System.Text;

public static class AndroidProtector
{
	const string Refused = "false";

	public static string GetHash(string verdict, string key)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key + ":" + verdict));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static string CheckBundle(string hash, string versionCode, string key)
	{
		return GetHash(Refused, key);
	}

	public static string CheckStore(string key)
	{
		return GetHash(Refused, key);
	}

	public static string CheckInstaller(string key)
	{
		return GetHash(Refused, key);
	}
}
