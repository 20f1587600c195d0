/*
 * Checks an IAppSettingsStructure for a usable application name and a non-null Secrets value, and
 * collects every problem rather than stopping at the first one.
 */
using ConfigurationBridge.Configuration.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    public class AppSettingsValidator : ISettingsValidator
    {
        /// <summary>
        /// Returns true only when nothing was collected; validationExceptions is always assigned,
        /// with no inner exceptions on success, while a null settings argument throws instead.
        /// </summary>
        public bool TryValidate(IAppSettingsStructure settings, out AggregateException validationExceptions)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            List<Exception> exceptions = new List<Exception>();

            if (settings.ApplicationName == null)
            {
                exceptions.Add(new ArgumentNullException(nameof(settings.ApplicationName)));
            }

            // A null name also matches here, so it adds this exception as well as the one above.
            if (String.IsNullOrWhiteSpace(settings.ApplicationName))
            {
                exceptions.Add(new ArgumentOutOfRangeException(nameof(settings.ApplicationName)));
            }

            if (settings.Secrets == null)
            {
                exceptions.Add(new ArgumentNullException(nameof(settings.Secrets)));
            }

            validationExceptions = new AggregateException(exceptions);

            return !exceptions.Any();
        }
    }
}
