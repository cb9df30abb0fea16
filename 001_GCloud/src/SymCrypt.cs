using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Symmetric encryption of the game's HTTP bodies: AES-128-CBC with PKCS7 padding, the key being
/// the first 16 bytes of SHA-256 over the UTF-8 key string, and a random 16-byte IV put before the
/// cipher text.
/// </summary>
public static class SymCrypt
{
    private const int BlockSize = 16;

    /// <summary>
    /// Derived key bytes by key string; cleared on logout when the user's key changes.
    /// </summary>
    public static Dictionary<string, byte[]> CryptBytesDict = new Dictionary<string, byte[]>();

    private static byte[] GetKeyBytes(string key)
    {
        byte[] keyBytes;
        if (!CryptBytesDict.TryGetValue(key, out keyBytes))
        {
            using (SHA256 sha = SHA256.Create())
            {
                keyBytes = new byte[BlockSize];
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(key)), keyBytes, BlockSize);
            }
            CryptBytesDict[key] = keyBytes;
        }
        return keyBytes;
    }

    public static byte[] EnCrypt(byte[] data, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = GetKeyBytes(key);
            aes.GenerateIV();
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
                byte[] result = new byte[BlockSize + cipher.Length];
                Array.Copy(aes.IV, result, BlockSize);
                Array.Copy(cipher, 0, result, BlockSize, cipher.Length);
                return result;
            }
        }
    }

    public static byte[] DeCrypt(byte[] data, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = GetKeyBytes(key);
            byte[] iv = new byte[BlockSize];
            Array.Copy(data, iv, BlockSize);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(data, BlockSize, data.Length - BlockSize);
            }
        }
    }
}
