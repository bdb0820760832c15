using System;
using System.Security.Cryptography;
using System.Text;

namespace ZombDrive
{
    /// <summary>
    /// The save file's encoding, AES with the key below written as Base64 text, and the SHA-1
    /// checksum that LoadGame compares with the one stored in the data.
    /// </summary>
    public static class Cipher
    {
        private static readonly byte[] key = Encoding.UTF8.GetBytes("zombdrive-save-file-key-32-bytes");
        private static readonly byte[] iv = Encoding.UTF8.GetBytes("zombdrive-iv-16b");

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), iv));
            }
        }

        /// <summary>
        /// The hash of the text's UTF-8 bytes as lowercase hex.
        /// </summary>
        public static string GetSha1Hash(SHA1 sha1Hash, string input)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in sha1Hash.ComputeHash(Encoding.UTF8.GetBytes(input)))
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }

        public static bool VerifySha1Hash(SHA1 sha1Hash, string input, string hash)
        {
            return string.Equals(GetSha1Hash(sha1Hash, input), hash, StringComparison.OrdinalIgnoreCase);
        }
    }
}
