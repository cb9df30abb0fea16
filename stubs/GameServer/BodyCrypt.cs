// Stand-in for the game's server, its body encryption: the client's SymCrypt scheme (AES-128-CBC, PKCS7, the key the first
// 16 bytes of SHA-256 over the key string, a random 16-byte IV before the cipher text), sent as Base64 text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public static class BodyCrypt
    {
        // The key the client shares with its server (the game's Global.SymKey), for login before a player has a key
        public const string SharedKey = "YOUR_SYM_KEY";

        private const int BlockSize = 16;

        private static byte[] KeyBytes(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] bytes = new byte[BlockSize];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(key)), bytes, BlockSize);
                return bytes;
            }
        }

        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyBytes(key);
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                    byte[] result = new byte[BlockSize + cipher.Length];
                    Array.Copy(aes.IV, result, BlockSize);
                    Array.Copy(cipher, 0, result, BlockSize, cipher.Length);
                    return Convert.ToBase64String(result);
                }
            }
        }

        public static string Decrypt(string base64, string key)
        {
            byte[] data = Convert.FromBase64String(base64);
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyBytes(key);
                byte[] iv = new byte[BlockSize];
                Array.Copy(data, iv, BlockSize);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, BlockSize, data.Length - BlockSize));
                }
            }
        }
    }
}
