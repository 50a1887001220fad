/*
 * Builds an AES-128 CBC cipher from two strings and uses it to encrypt and decrypt Base64 text.
 * Call GetClientPublicKey before SetServerPublicKey, because the key derivation reads the stored
 * client string. AESEncrypt and AESDecrypt need SetServerPublicKey first, since aesManaged is null
 * until then.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class Crypto {

	private string clientPublicKey;
	private AesManaged aesManaged;

	public string GetClientPublicKey() {
		AesManaged keypair = new AesManaged();
		keypair.GenerateKey();
		keypair.GenerateIV();

		var key = Convert.ToBase64String(keypair.Key);
		var iv = Convert.ToBase64String(keypair.IV);

		// The stored string is the Base64 of a freshly generated random key followed by the Base64
		// of a random IV, so each call replaces the previous value.
		clientPublicKey = key + iv;

		return clientPublicKey;
	}

	public void SetServerPublicKey(string serverPublicKey) {

		byte[] key;
		byte[] iv;
		createAesKeyIV(clientPublicKey, serverPublicKey, out key, out iv);

		aesManaged = new AesManaged();
		aesManaged.Mode = CipherMode.CBC;
		aesManaged.Padding = PaddingMode.PKCS7;
		aesManaged.KeySize = 128;
		aesManaged.Key = key;
		aesManaged.IV = iv;

	}

	/// <summary>
	/// The ASCII bytes of client string plus server string are hashed with MD5. The 16-byte hash
	/// fills both the key and the IV, so two sides that concatenate the same strings in the same
	/// order derive the same cipher.
	/// </summary>
	void createAesKeyIV(string clientPublicKey, string serverPublicKey, out byte[] key, out byte[] iv) {
		key = new byte[16];
		iv = new byte[16];

		var s = clientPublicKey + serverPublicKey;

		var bytes = System.Text.Encoding.ASCII.GetBytes(s);
		var md5 = MD5.Create();
		var md5hash = md5.ComputeHash(bytes);
		for(int i = 0; i < md5hash.Length; i++) {
			key[i] = md5hash[i];
			iv[i] = md5hash[i];
		}
	}

	/// <summary>
	/// PKCS7 pads to the next 16-byte block: a 5-byte UTF-8 input becomes 16 bytes, or 24 Base64
	/// characters.
	/// </summary>
	public string AESEncrypt(string Input) {
		var encryptor = aesManaged.CreateEncryptor();

		var toEncryptedArray = System.Text.Encoding.UTF8.GetBytes(Input);
		var outStr = encryptor.TransformFinalBlock(toEncryptedArray, 0, toEncryptedArray.Length);
		var basedEncrypt = System.Convert.ToBase64String(outStr);

		return basedEncrypt;
	}

	public string AESDecrypt(string input) {
		var toEncryptedArray = System.Convert.FromBase64String(input);
		var decryptor = aesManaged.CreateDecryptor();
		var destr = decryptor.TransformFinalBlock(toEncryptedArray, 0, toEncryptedArray.Length);

		return System.Text.Encoding.UTF8.GetString(destr);
	}
}
