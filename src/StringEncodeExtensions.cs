using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encodes a request's text into its hash.
/// </summary>
public static class StringEncodeExtensions
{
	/// <summary>
	/// The MD5 of the text's UTF-8 bytes, as lowercase hex.
	/// </summary>
	public static string encode(this string s)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
	}
}
