using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save file: AES (CBC, PKCS7 padding) with a key and IV fixed in the game, the
/// result written as Base64 text. An empty text decrypts to an empty string, which SaveData takes
/// as no save; text not written by EncryptToString (truncated or altered) throws.
/// </summary>
public class SimpleAES
{
	private static readonly byte[] key =
	{
		244, 252, 166, 122, 159, 131, 226, 64, 101, 166, 94, 113, 143, 84, 33, 171,
		41, 60, 152, 246, 72, 147, 90, 76, 60, 2, 74, 199, 108, 85, 96, 194
	};
	
	private static readonly byte[] vector =
	{
		187, 105, 218, 202, 29, 190, 158, 66, 179, 202, 194, 2, 238, 232, 54, 247
	};
	
	private ICryptoTransform encryptor;
	private ICryptoTransform decryptor;
	private UTF8Encoding encoder;
	
	public SimpleAES()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		encryptor = aes.CreateEncryptor(key, vector);
		decryptor = aes.CreateDecryptor(key, vector);
		encoder = new UTF8Encoding(false, true);
	}
	
	public string EncryptToString(string text)
	{
		byte[] bytes = encoder.GetBytes(text);
		byte[] encrypted = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		return Convert.ToBase64String(encrypted);
	}
	
	public string DecryptString(string encryptedText)
	{
		byte[] encrypted = Convert.FromBase64String(encryptedText);
		byte[] bytes = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
		return encoder.GetString(bytes);
	}
}
