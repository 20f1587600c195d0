/*
 * Read-only contract for the settings that the validator checks: the application name and the
 * Secrets section, name to value. The caller supplies the class.
 */
using System.Collections.Generic;

namespace ConfigurationBridge.Configuration.Core;

public interface IAppSettingsStructure
{
  string ApplicationName { get; }
  IDictionary<string, string> Secrets { get; }
}
