/*
 * Read-only contract for the short-name-to-encrypted-value map and the decryptor that reads it.
 */
using System.Collections.Generic;

namespace ConfigurationBridge.Configuration.Core;

public interface IAppSettingsResolved
{
  IDictionary<string, string> EncryptedSettings { get; }
  ISettingsDecrypt Decryptor { get; }
}
