/*
 * Encrypts a Vietnamese string with one key and checks that the same key gives it back, while a
 * different key gives null instead of garbled text.
 */
using LorbeFen.Customize;
using Xunit;

namespace AppDashBoard.Tests
{
    public class CryptoLibTests
    {
        [Fact]
        public void EncryptThenDecryptWithTheSameKeyGivesTheTextBack_AndAWrongKeyGivesNull()
        {
            const string key = "0123456789abcdefghijklmn";
            var secret = CryptoLib.FnEncrypt("Văn bản số 12/UBND", key);

            Assert.NotNull(secret);
            Assert.Equal("Văn bản số 12/UBND", CryptoLib.FnDecrypt(secret, key));
            // The wrong key is the right key reversed, so it has the same length.
            Assert.Null(CryptoLib.FnDecrypt(secret, "nmlkjihgfedcba9876543210"));
        }
    }
}
