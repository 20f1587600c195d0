/*
 * Creates the ICryptoAlgorithm for a symmetric algorithm type, with the cipher mode named by a
 * setting and the key taken from the CRYPT_KEY environment variable, never from the settings file.
 */
using System;
using System.Security.Cryptography;

namespace ConfigurationBridge.Configuration.Crypto
{
    public class CryptoFactory
    {
        private const string KeyEnvironmentVariable = "CRYPT_KEY";

        /// <summary>
        /// operationMode names a CipherMode in any case; any other value throws an
        /// ArgumentException naming settingName. A missing CRYPT_KEY throws, and a key that is not
        /// base64 or not of a size the algorithm takes throws too.
        /// </summary>
        public ICryptoAlgorithm Create<T>(string settingName, string operationMode) where T : SymmetricAlgorithm, new()
        {
            if (!Enum.TryParse(operationMode, true, out CipherMode cipherMode) || !Enum.IsDefined(cipherMode))
            {
                throw new ArgumentException($"{settingName}: \"{operationMode}\" names no cipher mode",
                    nameof(operationMode));
            }

            string key = Environment.GetEnvironmentVariable(KeyEnvironmentVariable);
            if (String.IsNullOrEmpty(key))
            {
                throw new InvalidOperationException($"{settingName}: environment variable {KeyEnvironmentVariable} not set");
            }

            T algorithm = new T();
            algorithm.Mode = cipherMode;
            algorithm.Padding = PaddingMode.PKCS7;
            algorithm.Key = Convert.FromBase64String(key);
            return new SymmetricCryptoAlgorithm(algorithm);
        }
    }
}
