/*
 * Decrypts base64 values with a configured symmetric algorithm, the IV standing as the first block
 * (none in ECB), and hashes setting names as lower-case hex SHA-256.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ConfigurationBridge.Configuration.Crypto
{
    public class SymmetricCryptoAlgorithm : ICryptoAlgorithm
    {
        private readonly SymmetricAlgorithm Algorithm;

        public SymmetricCryptoAlgorithm(SymmetricAlgorithm algorithm)
        {
            Algorithm = algorithm;
        }

        public string HashKey(string key)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key))).ToLowerInvariant();
        }

        public string Decrypt(string encodedString)
        {
            byte[] data = Convert.FromBase64String(encodedString);
            int ivLength = Algorithm.Mode == CipherMode.ECB ? 0 : Algorithm.BlockSize / 8;
            using ICryptoTransform decryptor =
                Algorithm.CreateDecryptor(Algorithm.Key, ivLength == 0 ? null : data[..ivLength]);
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength));
        }
    }
}
