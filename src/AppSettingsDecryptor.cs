/*
 * Decrypts protected setting values with the injected ICryptoAlgorithm, either directly or by
 * hashing a setting name to find its stored value.
 */
using ConfigurationBridge.Configuration.Core;
using ConfigurationBridge.Configuration.Crypto;
using System;
using System.Collections.Generic;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    public class AppSettingsDecryptor : ISettingsDecrypt
    {
        private readonly ICryptoAlgorithm Crypto;

        public AppSettingsDecryptor(ICryptoAlgorithm crypto)
        {
            Crypto = (crypto ?? throw new ArgumentNullException(nameof(crypto)));
        }

        public string Decrypt(string key, IDictionary<string, string> keyValues)
        {
            string hash = Crypto.HashKey(key);
            // The dictionary must be keyed by HashKey output; a hash that is not present makes the
            // indexer throw KeyNotFoundException.
            string value = keyValues[hash];
            return DecryptValue(value);
        }

        public string DecryptValue(string encodedString)
        {
            return Crypto.Decrypt(encodedString);
        }
    }
}
