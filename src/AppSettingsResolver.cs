/*
 * Holds the name-to-encrypted-value map and the decryptor that ConfigurationHandler checks before
 * it falls back to plain configuration.
 */
using ConfigurationBridge.Configuration.Core;
using System;
using System.Collections.Generic;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    public class AppSettingsResolver : IAppSettingsResolved
    {
        public IDictionary<string, string> EncryptedSettings { get; private set; }
        public ISettingsDecrypt Decryptor { get; private set; }

        public AppSettingsResolver(Dictionary<string, string> encryptedSettings,
            ISettingsDecrypt decryptor)
        {
            // A null decryptor throws ArgumentException; a null map is stored as given.
            Decryptor = decryptor ?? throw new ArgumentException(nameof(decryptor));
            EncryptedSettings = encryptedSettings;
        }
    }
}
