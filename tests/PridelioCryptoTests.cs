/*
 * Tests PridelioCrypto's Rijndael calls against each other and against a cipher made by an
 * independent implementation. Each encryption test decrypts its output through the shared Decrypt
 * helper, which uses CBC, PKCS7 and a 256-bit key and block. The failure tests pass empty,
 * oversized or wrong inputs and expect null or an empty string.
 */
namespace DigitalContent.Tests
{
    #region Using Directives
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Xunit;
    #endregion

    /// <summary>
    /// Tests of the four public calls of <see cref="PridelioCrypto"/>.
    /// </summary>
    public class PridelioCryptoTests
    {
        /// <summary>
        /// "Hello world\n" under the key "secretkey" and IV "initvector", each zero padded to 32 bytes,
        /// as given by an independent Rijndael-256 (CBC, PKCS7) implementation.
        /// </summary>
        private const string KNOWN_CIPHER = "Ui3DX4HOAbYGEMNpPt7n7Gvzy3p4Gm+3nIZWk5DrqOM=";

        /// <summary>
        /// ASCII bytes of the known cipher's key and IV.
        /// </summary>
        private static readonly byte[] KeyBytes = Encoding.ASCII.GetBytes("secretkey");
        /// <summary>
        /// Both arrays are shorter than 32 bytes (9 and 10), so every test that passes them
        /// directly relies on the zero padding checked in the last test.
        /// </summary>
        private static readonly byte[] IvBytes = Encoding.ASCII.GetBytes("initvector");

        /// <summary>
        /// Base64 of the ASCII bytes of a text.
        /// </summary>
        private static string Base64(string text)
        {
            // DecryptBase64RIJNDAEL256 takes key and IV as Base64 text, and ASCII gives one byte
            // per character, so "secretkey" becomes 9 bytes before encoding.
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Decrypts with PKCS7, CBC and 256-bit key and block.
        /// </summary>
        private static string Decrypt(byte[] cipher, byte[] key, byte[] iv)
        {
            // Sizes are in bits: 256 bits is 32 bytes, matching the block length checked in the
            // first test.
            return PridelioCrypto.DecryptRIJNDAEL(cipher, key, iv, PaddingMode.PKCS7, CipherMode.CBC, 256, 256);
        }

        [Fact]
        public void EncryptRIJNDAEL_GivesWholeBlocksThatDecryptToTheTextAndALineEnd()
        {
            byte[] cipher = PridelioCrypto.EncryptRIJNDAEL("Hello world", "secretkey", "initvector", PaddingMode.PKCS7, CipherMode.CBC);

            // With a 32-byte block, "Hello world" (11 bytes) plus a 1- or 2-byte line end is 12 or
            // 13 bytes, and PKCS7 fills that to one 32-byte block.
            Assert.Equal(0, cipher.Length % 32);
            // The expected text gains Environment.NewLine, so EncryptRIJNDAEL appends the platform
            // line end to the text before encrypting.
            Assert.Equal("Hello world" + Environment.NewLine, Decrypt(cipher, KeyBytes, IvBytes));
        }

        [Theory]
        [InlineData("", "secretkey", "initvector")]
        [InlineData("Hello world", "", "initvector")]
        [InlineData("Hello world", "secretkey", "")]
        public void EncryptRIJNDAEL_ReturnsNullForAnEmptyTextKeyOrIv(string text, string key, string iv)
        {
            // Each row empties just one of the three inputs.
            Assert.Null(PridelioCrypto.EncryptRIJNDAEL(text, key, iv, PaddingMode.PKCS7, CipherMode.CBC));
        }

        [Fact]
        public void EncryptRIJNDAEL256_RoundTripsARawKeyAboveAscii()
        {
            byte[] key = new byte[32];
            for (int i = 0; i < key.Length; i++)
            {
                // Bytes 0x80 to 0x9F lie above ASCII's 0x7F, so no ASCII key string could carry
                // them.
                key[i] = (byte)(0x80 + i);
            }

            byte[] cipher = PridelioCrypto.EncryptRIJNDAEL256("Hello world", key, "initvector", PaddingMode.PKCS7, CipherMode.CBC, 256, 256);

            Assert.Equal("Hello world" + Environment.NewLine, Decrypt(cipher, key, IvBytes));
        }

        [Fact]
        public void EncryptRIJNDAEL256_ReturnsNullForAKeyLongerThan32Bytes()
        {
            // 33 bytes is one more than a 256-bit key holds.
            Assert.Null(PridelioCrypto.EncryptRIJNDAEL256("Hello world", new byte[33], "initvector", PaddingMode.PKCS7, CipherMode.CBC, 256, 256));
        }

        [Fact]
        public void DecryptBase64RIJNDAEL256_DecryptsAKnownCipher()
        {
            // The expectation is a literal "\n" because that is the text the known cipher was made
            // from.
            Assert.Equal(
                "Hello world\n",
                PridelioCrypto.DecryptBase64RIJNDAEL256(KNOWN_CIPHER, Base64("secretkey"), Base64("initvector"), PaddingMode.PKCS7, CipherMode.CBC));
        }

        [Theory]
        [InlineData("not base64!", "secretkey")]
        [InlineData(KNOWN_CIPHER, "wrongkey")]
        public void DecryptBase64RIJNDAEL256_ReturnsEmptyOnFailure(string cipherText, string key)
        {
            // The first row fails at Base64 decoding and the second at decryption.
            Assert.Equal(
                string.Empty,
                PridelioCrypto.DecryptBase64RIJNDAEL256(cipherText, Base64(key), Base64("initvector"), PaddingMode.PKCS7, CipherMode.CBC));
        }

        [Fact]
        public void DecryptRIJNDAEL_PadsAShortKeyAndIvWithZerosTo32Bytes()
        {
            byte[] cipher = Convert.FromBase64String(KNOWN_CIPHER);
            byte[] key = new byte[32];
            byte[] iv = new byte[32];
            KeyBytes.CopyTo(key, 0);
            IvBytes.CopyTo(iv, 0);

            // new byte[32] starts zeroed, so equal results show short keys and IVs are zero padded
            // at the end.
            Assert.Equal(Decrypt(cipher, key, iv), Decrypt(cipher, KeyBytes, IvBytes));
        }
    }
}
