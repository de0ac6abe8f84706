using System;
using System.Text;

/// <summary>
/// The encoding of the save file's two strings: UTF-8 bytes in Base64. "" stays "".
/// </summary>
public static class StringEncryption {

	public static string Encrypt(string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string Decrypt(string text) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}
}
