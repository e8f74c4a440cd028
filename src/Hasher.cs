/*
 * Hashes a string with MD5 after splicing a salt into it, returning lowercase hex.
 */
using System;
using System.Text;
using System.Security.Cryptography;

[Serializable]
public class Hasher
{
	public string salt = "SALTSALTSALTSALTSALTSALT";
	public int saltIndex = 4;

	public Hasher(){}

	public string GetHash(string rawInput)
	{
		// Insert throws when the input is shorter than saltIndex, so at least four characters are
		// needed by default.
		string saltedInput = rawInput.Insert(saltIndex, salt);

		UTF8Encoding encoder = new UTF8Encoding();
		byte[] dataToHash = encoder.GetBytes(saltedInput);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashResult = md5.ComputeHash(dataToHash);

		string hex = string.Empty;
		for (int i = 0; i < hashResult.Length; i++)
		{
			hex += Convert.ToString(hashResult[i], 16).PadLeft(2, '0');
		}
		return (hex.PadLeft(32, '0'));
	}
}
