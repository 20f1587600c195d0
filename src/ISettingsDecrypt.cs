/*
 * Contract for decrypting a protected setting value, directly or by the hash of its name.
 */
using System.Collections.Generic;

namespace ConfigurationBridge.Configuration.Core;

public interface ISettingsDecrypt
{
  string Decrypt(string key, IDictionary<string, string> keyValues);
  string DecryptValue(string encodedString);
}
