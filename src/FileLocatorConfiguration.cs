/*
 * Works out three directories once, at construction: the application base directory, the
 * management directory and the rendered-content output directory, each ending in a directory
 * separator. Each comes from an explicit environment or configuration value when one is set.
 * Otherwise it is derived, the last two from the base directory plus customerName. The base
 * directory must be resolved first, because the other two are built on it, and any directory that
 * cannot be resolved makes the constructor throw.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Serilog;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    public sealed class FileLocatorConfiguration : IFileLocatorConfiguration
    {
        private readonly IConfigurationHandler ConfigurationHandler;

        public string ApplicationBaseDir { get; }
        public string ManagementDir { get; }
        public string RenderedContentBaseDir { get; }

        public FileLocatorConfiguration(IConfigurationHandler configurationHandler)
        {
            this.ConfigurationHandler = configurationHandler;
            // Order matters: the two calls below read ApplicationBaseDir, which stays null until
            // this assignment.
            this.ApplicationBaseDir = GetApplicationBaseDir();
            this.ManagementDir = GetManagementDir();
            this.RenderedContentBaseDir = GetRenderedContentBaseDir();
        }

        /// <summary>
        /// An explicit applicationBaseDir is used only if the directory exists; trailing slashes or
        /// backslashes are trimmed and one separator is appended. A missing directory is logged,
        /// and derivation takes over.
        /// </summary>
        public string GetApplicationBaseDir()
        {
            var envExplicitAppBaseDir =
                this.ConfigurationHandler.GetEnvironmentOrConfigurationVariable<String>("applicationBaseDir",
                    AppSettingsSourceSection.None);
            if (!String.IsNullOrEmpty(envExplicitAppBaseDir))
            {
                if (!Directory.Exists(envExplicitAppBaseDir))
                {
                    Log.Warning(
                        "Cache: ApplicationBaseDir \"{ApplicationBaseDir}\" provided by env/config variable \"applicationBaseDir\" doesn't exist. Trying to resolve...",
                        $"{envExplicitAppBaseDir.TrimEnd('/', '\\')}{Path.DirectorySeparatorChar}");
                } else {
                    Log.Warning(
                        "Cache: ApplicationBaseDir is \"{ApplicationBaseDir}\" (provided by env/config variable \"applicationBaseDir\")",
                        $"{envExplicitAppBaseDir.TrimEnd('/', '\\')}{Path.DirectorySeparatorChar}");
                    return $"{envExplicitAppBaseDir.TrimEnd('/', '\\')}{Path.DirectorySeparatorChar}";
                }
            }

            // A folder starting with "/app" maps to a fixed home path. Otherwise the lazy pattern
            // keeps the shortest prefix that ends just before a "projects" folder (or the fixed
            // folder name), so "/home/u/projects/api/bin" keeps "/home/u/", and the fixed folder
            // name is appended. If nothing matches, the whole path is kept and the folder name is
            // appended to it.
            var appDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var derivedAppBaseDir = appDir.StartsWith("/app")
                ? "/home/FM360" // Docker (/app => /home)
                : Path.Combine(Regex.Replace(appDir, @"^(.*?[\/\\])(?:FM360|projects)[\/\\].*$", "$1",
                        RegexOptions.IgnoreCase),
                    "FM360"); // Windows/Linux shared dev
            // The derived directory must exist; otherwise the constructor fails with an exception.
            if (!Directory.Exists(derivedAppBaseDir))
            {
                Log.Error(
                    "Cache: ApplicationBaseDir is \"{ApplicationBaseDir}\" derived from appDir \"{AppDir}\": {Mode} path assignment doesn't exist",
                    derivedAppBaseDir, appDir, appDir.StartsWith("/app") ? "static" : "relative");
                throw new Exception("ApplicationBaseDir not defined");
            }

            Log.Warning(
                "Cache: ApplicationBaseDir is \"{ApplicationBaseDir}\" (derived from appDir \"{AppDir}\": {Mode} path assignment)",
                derivedAppBaseDir, appDir,
                appDir.StartsWith("/app") || appDir.StartsWith("/xxx") ? "static" : "relative");
            return $"{derivedAppBaseDir}{Path.DirectorySeparatorChar}";
        }

        /// <summary>
        /// An absolute value (a letter and colon, or a leading slash or backslash) is trimmed and
        /// used as it is, and a relative one is combined with ApplicationBaseDir; neither is
        /// checked for existence.
        /// </summary>
        public string GetManagementDir()
        {
            // Absolute path
            var envExplicitManagementDir =
                this.ConfigurationHandler.GetEnvironmentOrConfigurationVariable<String>("managementDir",
                    AppSettingsSourceSection.None);
            if (!String.IsNullOrEmpty(envExplicitManagementDir))
            {
                if (Regex.IsMatch(envExplicitManagementDir, @"^(?:\w:|\/|\\)", RegexOptions.IgnoreCase))
                {
                    return $"{envExplicitManagementDir.TrimEnd('/', '\\')}{Path.DirectorySeparatorChar}";
                }
                else
                {
                    return $"{Path.Combine(ApplicationBaseDir, envExplicitManagementDir)}{Path.DirectorySeparatorChar}";
                }
            }

            // customerName is needed only for derivation; because empty values come back as the
            // null default, an empty name throws too.
            string customerName =
                this.ConfigurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "customerName", AppSettingsSourceSection.None)
                ?? throw new Exception("CustomerName not defined");
            // For example, base "/srv/x/" and customer "acme" give
            // "/srv/x/acme/backend/files/management/", which must exist.
            var derivedManagementDir =
                $"{Path.Combine(ApplicationBaseDir, customerName, "backend", "files", "management")}{Path.DirectorySeparatorChar}";

            if (!Directory.Exists(derivedManagementDir))
            {
                Log.Error("Cache: ManagementDir is \"{ManagementDir}\" doesn't exist", derivedManagementDir);
                throw new Exception("ManagementDir not defined");
            }

            Log.Warning("Cache: ManagementDir is \"{ManagementDir}\"", derivedManagementDir);
            return derivedManagementDir;
        }

        /// <summary>
        /// Same rules as GetManagementDir, with the derived form
        /// &lt;base&gt;/&lt;customerName&gt;/backend/output/.
        /// </summary>
        public string GetRenderedContentBaseDir()
        {
            // Absolute path
            var envExplicitRenderedContentBaseDir =
                this.ConfigurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "renderedContentBaseDir", AppSettingsSourceSection.None);
            if (!String.IsNullOrEmpty(envExplicitRenderedContentBaseDir))
            {
                if (Regex.IsMatch(envExplicitRenderedContentBaseDir, @"^(?:\w:|\/|\\)", RegexOptions.IgnoreCase))
                {
                    return $"{envExplicitRenderedContentBaseDir.TrimEnd('/', '\\')}{Path.DirectorySeparatorChar}";
                }
                else
                {
                    return $"{Path.Combine(ApplicationBaseDir, envExplicitRenderedContentBaseDir)}{Path.DirectorySeparatorChar}";
                }
            }

            string customerName =
                this.ConfigurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "customerName", AppSettingsSourceSection.None)
                ?? throw new Exception("CustomerName not defined");
            var derivedRenderedContentBaseDir =
                $"{Path.Combine(ApplicationBaseDir, customerName, "backend", "output")}{Path.DirectorySeparatorChar}";

            // Unlike an explicit value, the derived directory must already exist.
            if (!Directory.Exists(derivedRenderedContentBaseDir))
            {
                Log.Error("Cache: RenderedContentBaseDir is \"{RenderedContentBaseDir}\" doesn't exist",
                    derivedRenderedContentBaseDir);
                throw new Exception("RenderedContentBaseDir not defined");
            }

            Log.Warning("Cache: RenderedContentBaseDir is \"{RenderedContentBaseDir}\"",
                derivedRenderedContentBaseDir);
            return derivedRenderedContentBaseDir;
        }
    }
}
