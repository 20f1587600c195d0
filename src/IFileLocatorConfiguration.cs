/*
 * Read-only contract for the application base, management and rendered content directories.
 */
using ConfigurationBridge.Configuration.Core;

namespace ConfigurationBridge.Configuration.Intermediaries;

public interface IFileLocatorConfiguration
{
  string ApplicationBaseDir { get; }
  string ManagementDir { get; }
  string RenderedContentBaseDir { get; }
}
