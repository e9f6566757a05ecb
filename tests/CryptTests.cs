using UnityEngine;
using Xunit;

public class CryptTests
{
    [Fact]
    public void EncryptThenDecryptGivesTheTextBackAndABadKeyGivesNull()
    {
        TestHost.Boot();
        GameEngineCrypt crypt = GameEngineSingleton<GameEngineCrypt>.Instance;
        byte[] secret = crypt.encrypt("score=42", "0123456789abcdef");

        Assert.Equal("score=42", crypt.decrypt(secret, "0123456789abcdef"));
        Assert.Null(crypt.encrypt("score=42", "short"));
        Assert.Null(crypt.decrypt(secret, "short"));
    }
}
