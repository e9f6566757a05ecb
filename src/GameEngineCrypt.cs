/*
 * Encrypts strings to bytes and back with Rijndael in ECB mode and ISO10126 padding, using the
 * UTF-8 bytes of the key string directly as the key. It also converts ASCII text to and from
 * Base64. Both cipher methods return null instead of throwing when any step fails.
 */
using UnityEngine;

[Prefab]
public class GameEngineCrypt : GameEngineSingleton<GameEngineCrypt>
{

	public GameEngineCrypt(){}

    public byte[] encrypt(string toEncrypt, string key)
    {
        try
        {
            // The key must encode to 16, 24 or 32 UTF-8 bytes; any other length makes the Key
            // setter throw, so the method returns null.
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();
            rijndael.Key = keyArray;
            rijndael.Mode = System.Security.Cryptography.CipherMode.ECB;
            // ISO10126 fills the padding with random bytes, so encrypting the same text twice can
            // give different last blocks; decryption strips the padding using the final length
            // byte.
            rijndael.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            System.Security.Cryptography.ICryptoTransform cTransform = rijndael.CreateEncryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        } catch {}
        return null;
    }

    public string decrypt(byte[] toDecryptArray, string key)
    {
        try
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);

            System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();
            rijndael.Key = keyArray;
            rijndael.Mode = System.Security.Cryptography.CipherMode.ECB;
            rijndael.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            System.Security.Cryptography.ICryptoTransform cTransform = rijndael.CreateDecryptor();
            // A wrong key, input that is not a whole number of blocks, or bad padding all end in
            // the catch and a null result.
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            return System.Text.Encoding.UTF8.GetString(resultArray);
        }
        catch {}
        return null;
    }

    public string ToBase64(string asciiText) {
        // Characters outside ASCII are encoded as '?', so they do not survive the round trip
        // through FromBase64.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(asciiText);
        return System.Convert.ToBase64String(bytes);
    }

    public string FromBase64(string base64Text) {
        byte[] bytes = System.Convert.FromBase64String(base64Text);
        return System.Text.Encoding.ASCII.GetString(bytes);
    }

}
