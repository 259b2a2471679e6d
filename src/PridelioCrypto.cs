namespace DigitalContent
{
    #region Using Directives
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using System.IO;
    using System.Diagnostics;
    #endregion


    /// <summary>
    /// Cryptology class
    /// </summary>
    public static class PridelioCrypto
    {
        /// <summary>
        /// Symetric log prefix
        /// </summary>
        private const string LOG_PREFIX_SYN = "SYNETRIC KEY operation ";

      /// <summary>
        /// Encrypts the text with RIJNDAEL
        /// </summary>
        /// <param name="text">string to encrypt</param>
        /// <param name="key">string to be used as key</param>
        /// <param name="iv">string to be used as initialization vector</param>
        /// <param name="paddingMode">type of padding to use: only PKCS7 allowed according to Pridelio</param>
        /// <param name="cipherMode">type of cipher mode to use: only CBC allowed according to Pridelio</param>
        /// <returns>
        /// byte[] containing crypted input text
        /// </returns>
        public static byte[] EncryptRIJNDAEL(string text, string key, string iv, PaddingMode paddingMode, CipherMode cipherMode)
        {
            // Null or empty text, key or IV returns null instead of throwing.
            if( (key == null || key == string.Empty) ||
                (iv == null || iv == string.Empty) ||
                (text == null || text == string.Empty)
              )
            {
                return null;
            }


            // The key text goes through ASCII, so each non-ASCII character becomes one '?' byte.
            // Key and block size are fixed at 256 bits, which needs a 32-byte IV.
            return EncryptRIJNDAEL256(text, Encoding.ASCII.GetBytes(key), iv, paddingMode, cipherMode, 256, 256);
        }

        /// <summary>
        /// Encrypts the text with RIJNDAEL for 256 bits data.
        /// </summary>
        /// <param name="text">string to encrypt</param>
        /// <param name="key">string to be used as key</param>
        /// <param name="iv">string to be used as initialization vector</param>
        /// <param name="paddingMode">type of padding to use: only PKCS7 allowed according to Pridelio</param>
        /// <param name="cipherMode">type of cipher mode to use: only CBC allowed according to Pridelio</param>
        /// <param name="keySize">Key size in bits for Rijndael algoritn.</param>
        /// <param name="blockSize">Block size in bits for Rijndael algoritn.</param>
        /// <returns>
        /// byte[] containing crypted input text
        /// </returns>
        public static byte[] EncryptRIJNDAEL256(string text, byte[] key, string iv, PaddingMode paddingMode, CipherMode cipherMode, int keySize, int blockSize)
        {

            if (key == null ||
                iv == null || iv == string.Empty ||
                text == null || text == string.Empty ||
                keySize == 0 ||
                blockSize == 0)
            {
                return null;
            }

            Rijndael rAlg;
            byte[] encryped;

            try
            {
                byte[] ivBytes = null;
                byte[] keyBytes = null;

                try
                {
                    ivBytes = Encoding.ASCII.GetBytes(iv);
                    keyBytes = key;
                }
                catch (FormatException)
                {
                    return null;
                }

                // Shorter keys are right-padded with zero bytes to 32. For example, "abc" becomes
                // 3 bytes plus 29 zeros. Longer keys are kept as they are and must still be a
                // length the Key setter accepts.
                if (keyBytes.Length < 32)
                {
                    byte[] keyTemp = new byte[32];
                    keyBytes.CopyTo(keyTemp, 0);

                    keyBytes = keyTemp;
                }

                // The IV is zero-padded to 32 bytes, which only matches a 256-bit block size. A
                // longer IV makes the IV setter throw CryptographicException, and this method then
                // returns null.
                if (ivBytes.Length < 32)
                {
                    byte[] ivTemp = new byte[32];
                    ivBytes.CopyTo(ivTemp, 0);

                    ivBytes = ivTemp;
                }

                rAlg = Rijndael.Create();
                rAlg.Padding = paddingMode;
                rAlg.Mode = cipherMode;
                rAlg.KeySize = keySize;
                // BlockSize must be set before IV, because the IV setter checks the IV length
                // against the current block size.
                rAlg.BlockSize = blockSize;

                rAlg.Key = keyBytes;
                rAlg.IV = ivBytes;

                MemoryStream msEncrypt = new MemoryStream();
                CryptoStream csEncrypt = new CryptoStream(msEncrypt, rAlg.CreateEncryptor(), CryptoStreamMode.Write);
                StreamWriter swEncrypt = new StreamWriter(csEncrypt);

                // WriteLine appends a line terminator, so decrypting returns the text with that
                // terminator at the end. StreamWriter writes UTF-8 by default, which matches the
                // UTF-8 decoding in DecryptRIJNDAEL.
                swEncrypt.WriteLine(text);
                // Closing the writer flushes the final padded block through the CryptoStream.
                // ToArray must come after this, and it still works on a closed MemoryStream.
                swEncrypt.Close();
                csEncrypt.Close();

                encryped = msEncrypt.ToArray();
                msEncrypt.Close();
            }
            catch (CryptographicException ex)
            {
                // Only CryptographicException is caught here; any other exception reaches the
                // caller.
                Trace.WriteLine(LOG_PREFIX_SYN + ex.ToString());

                return null;
            }


            return encryped;
        }

        /// <summary>
        /// Simple RIJNDAEL 256 bits decryption.
        /// </summary>
        /// <param name="cipherText">Encrypted data to decrypt as a Base64 string.</param>
        /// <param name="key">Key as a Base64 string.</param>
        /// <param name="iv">Initialization vector as a Base64 string.</param>
        /// <param name="paddingMode">Rijndael padding mode.</param>
        /// <param name="cipherMode">Rijndael cipher mode.</param>
        /// <returns>Decrypted string. Returns empty string on exceptions.</returns>
        public static string DecryptBase64RIJNDAEL256(
            string cipherText,
            string key,
            string iv,
            PaddingMode paddingMode,
            CipherMode cipherMode)
        {
            try
            {
                // Bad Base64, null input and decryption failures all come back as an empty string,
                // the same value as a decrypted empty text.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                byte[] ivBytes = Convert.FromBase64String(iv);
                byte[] keyBytes = Convert.FromBase64String(key);

                return DecryptRIJNDAEL(
                    cipherBytes,
                    keyBytes,
                    ivBytes,
                    paddingMode,
                    cipherMode,
                    256,
                    256);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Decrypts a Rijndael cipher.
        /// </summary>
        /// <param name="cipherBytes">Encrypted data to decrypt.</param>
        /// <param name="keyBytes">Raw key as a binary data.</param>
        /// <param name="ivBytes">Raw initialization vector as binary data.</param>
        /// <param name="paddingMode">Rijndael padding mode.</param>
        /// <param name="cipherMode">Rijndael cipher mode.</param>
        /// <param name="keySize">Rijndael key size.</param>
        /// <param name="blockSize">Rijndael block size.</param>
        /// <returns>Plain text.</returns>
        public static string DecryptRIJNDAEL(
            byte[] cipherBytes,
            byte[] keyBytes,
            byte[] ivBytes,
            PaddingMode paddingMode,
            CipherMode cipherMode,
            int keySize,
            int blockSize)
        {
            // Nothing is null-checked here. The same 32-byte zero padding as in encryption must
            // apply, or the keys will not match.
            if (keyBytes.Length < 32)
            {
                byte[] keyTemp = new byte[32];
                keyBytes.CopyTo(keyTemp, 0);

                keyBytes = keyTemp;
            }

            if (ivBytes.Length < 32)
            {
                byte[] ivTemp = new byte[32];
                ivBytes.CopyTo(ivTemp, 0);

                ivBytes = ivTemp;
            }

            Rijndael rAlg = Rijndael.Create();
            rAlg.Padding = paddingMode;
            rAlg.Mode = cipherMode;
            rAlg.KeySize = keySize;
            rAlg.BlockSize = blockSize;

            rAlg.Key = keyBytes;
            rAlg.IV = ivBytes;

            MemoryStream msDecrypt = new MemoryStream();
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, rAlg.CreateDecryptor(), CryptoStreamMode.Write);

            csDecrypt.Write(cipherBytes, 0, cipherBytes.Length);
            // Closing flushes the last block and strips the padding. A wrong key, IV or padding
            // mode throws CryptographicException here, and that exception is not caught in this
            // method.
            csDecrypt.Close();

            byte[] plainText = msDecrypt.ToArray();
            msDecrypt.Close();

            return Encoding.UTF8.GetString(plainText);
        }
    }
}
