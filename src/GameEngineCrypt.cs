using UnityEngine;

[Prefab]
public class GameEngineCrypt : GameEngineSingleton<GameEngineCrypt>
{

	public GameEngineCrypt(){}

    public byte[] encrypt(string toEncrypt, string key)
    {
        try
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);
            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateEncryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        } catch {}
        return null;
    }

    public string decrypt(byte[] toEncryptArray, string key)
    {
        try
        {
            byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);

            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return System.Text.Encoding.UTF8.GetString(resultArray);
        }
        catch {}
        return null;
    }

    public string ToBase64(string asciiText) {
        byte[] ba = System.Text.Encoding.ASCII.GetBytes(asciiText);
        return System.Convert.ToBase64String(ba);
    }

    public string FromBase64(string base64Text) {
        byte[] ba = System.Convert.FromBase64String(base64Text);
        return System.Text.Encoding.ASCII.GetString(ba);
    }

}
