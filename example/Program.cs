namespace DigitalContent.Example
{
    #region Using Directives
    using System;
    using System.Security.Cryptography;
    using System.Text;
    #endregion

    /// <summary>
    /// Encrypts a text with an ASCII key and IV, prints the cipher as Base64, then decrypts it back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point: text, key and IV.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- \"<text>\" <key> <iv>");
                return 2;
            }

            byte[] cipher = PridelioCrypto.EncryptRIJNDAEL(args[0], args[1], args[2], PaddingMode.PKCS7, CipherMode.CBC);
            if (cipher == null)
            {
                Console.Error.WriteLine("Nothing was encrypted: the text, key and IV must not be empty.");
                return 1;
            }

            string cipherText = Convert.ToBase64String(cipher);
            Console.WriteLine(cipherText);
            Console.Write(PridelioCrypto.DecryptBase64RIJNDAEL256(
                cipherText,
                Convert.ToBase64String(Encoding.ASCII.GetBytes(args[1])),
                Convert.ToBase64String(Encoding.ASCII.GetBytes(args[2])),
                PaddingMode.PKCS7,
                CipherMode.CBC));
            return 0;
        }
    }
}
