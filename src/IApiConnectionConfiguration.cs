/*
 * Read-only contract for an API's base URL, path and version.
 */
namespace ConfigurationBridge.Configuration.Intermediaries;

public interface IApiConnectionConfiguration
{
  string BaseUrl { get; }
  string BasePath { get; }
  string BaseVersion { get; }
}
