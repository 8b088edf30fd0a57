using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are kept encrypted (AES, the value's type stored with it) under the same
/// key names. A value that does not decrypt, or that was written as another type, reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
	/// <summary>
	/// Changing this string changes the key, and values stored before then stop decrypting.
	/// </summary>
	private static readonly byte[] s_Key = SHA256.HashData(Encoding.UTF8.GetBytes("EncryptedPlayerPrefs"));

	#region Int

	public static void SetInt(string key, int value)
	{
		Write(key, 'i', value.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		string text = Read(key, 'i');
		return text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	#endregion

	#region Float

	public static void SetFloat(string key, float value)
	{
		// "R" and the invariant culture let the float read back exactly, whatever the locale.
		Write(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key)
	{
		return GetFloat(key, 0f);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		float value;
		string text = Read(key, 'f');
		return text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	#endregion

	#region String

	public static void SetString(string key, string value)
	{
		Write(key, 's', value ?? string.Empty);
	}

	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public static string GetString(string key, string defaultValue)
	{
		string text = Read(key, 's');
		return text != null ? text : defaultValue;
	}

	#endregion

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	#region Cipher

	private static void Write(string key, char type, string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = s_Key;
			byte[] iv = aes.IV;
			// The type letter is encrypted ahead of the text, so a value stored by SetInt reads as
			// the default through GetFloat.
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(type + text), iv);
			// The stored form is the Base64 of the IV followed by the ciphertext, and Read takes
			// the first BlockSize/8 bytes (16 for AES) as the IV.
			byte[] stored = new byte[iv.Length + cipher.Length];
			Buffer.BlockCopy(iv, 0, stored, 0, iv.Length);
			Buffer.BlockCopy(cipher, 0, stored, iv.Length, cipher.Length);
			PlayerPrefs.SetString(key, Convert.ToBase64String(stored));
		}
	}

	private static string Read(string key, char type)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}
		// Data shorter than the IV makes BlockCopy throw ArgumentException, which is caught with
		// the format and crypto errors, so a damaged value reads as missing.
		try
		{
			byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(key));
			using (Aes aes = Aes.Create())
			{
				aes.Key = s_Key;
				int ivLength = aes.BlockSize / 8;
				byte[] iv = new byte[ivLength];
				Buffer.BlockCopy(stored, 0, iv, 0, ivLength);
				string plain = Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(stored, ivLength, stored.Length - ivLength), iv));
				return plain.Length > 0 && plain[0] == type ? plain.Substring(1) : null;
			}
		}
		catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
		{
			return null;
		}
	}

	#endregion
}
