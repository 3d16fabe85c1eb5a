/*
 * Reads WMI property values by class and property name and caches each result per class and
 * property pair for the life of the instance. Identifier queries every instance of the class and
 * takes the first non-null value. GetProperty checks the cache before calling it, so each pair is
 * queried once per instance, unless two threads miss at the same time and both query.
 */
using System.Collections.Concurrent;
using System.Management;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;

namespace PritaRel.Application.LicensingServer
{
    internal class ComputerManagementProperties : IComputerManagementProperties
    {
        /// <summary>
        /// Keys are the class and property joined by a hyphen, e.g. Win32_BIOS-Version. Empty
        /// results are stored too, so a missing property is not queried again.
        /// </summary>
        private ConcurrentDictionary<string, string> _wmiCache = new ConcurrentDictionary<string, string>();

        private static string Identifier(string wmiClass, string wmiProperty)
        {
            var result = "";
            var mc     = new ManagementClass(wmiClass);
            var moc    = mc.GetInstances();

            foreach (var mo in moc)
            {
                // Takes the first instance whose property is non-null. If no instance has one, the
                // empty string is returned, which the hardware id providers treat as not
                // available.
                if (result == "" && mo[wmiProperty] != null)
                {
                    result = mo[wmiProperty].ToString();
                    break;
                }
            }

            return result;
        }

        public string GetProperty(string wmiClass, string wmiPropertyName)
        {
            var key = wmiClass + "-" + wmiPropertyName;

            if (!_wmiCache.TryGetValue(key, out var val))
            {
                val = Identifier(wmiClass, wmiPropertyName);
                // If another thread added the key first, TryAdd keeps the stored value, and this
                // call returns the value it just read.
                _wmiCache.TryAdd(key, val);
            }

            return val;
        }
    }
}
