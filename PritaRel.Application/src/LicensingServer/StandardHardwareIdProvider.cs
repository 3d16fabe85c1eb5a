/*
 * Builds a hardware id from processor and baseboard WMI properties, read through
 * IComputerManagementProperties, and hashes it with the GetHash extension. GetHardwareId computes
 * the id on the first call and keeps it in a field. CpuId falls back through several processor
 * properties, and BaseId concatenates four baseboard properties. The two parts are joined by a
 * newline before hashing.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Shared.Extensions;

namespace PritaRel.Application.LicensingServer
{
    internal class StandardHardwareIdProvider : IHardwareIdProvider
    {
        private readonly IComputerManagementProperties _managementProperties;

        /// <summary>
        /// Empty means the id has not been computed yet. GetHardwareId fills it on the first call.
        /// </summary>
        private string _hardwareId = string.Empty;

        public StandardHardwareIdProvider(IComputerManagementProperties managementProperties)
        {
            _managementProperties = managementProperties;
        }

        public string GetHardwareId()
        {
            if (string.IsNullOrEmpty(_hardwareId))
            {
                _hardwareId = (CpuId() + "\n" + BaseId())
                    .GetHash();
            }

            return _hardwareId;
        }

        private string CpuId()
        {
            // Fallback order is UniqueId, then ProcessorId, then Name (or Manufacturer if Name is
            // empty) with MaxClockSpeed appended. For example, Name "X" and MaxClockSpeed "3000"
            // give "X3000".
            var retVal = _managementProperties.GetProperty("Win32_Processor", "UniqueId");

            if (retVal == "")
            {
                retVal = _managementProperties.GetProperty("Win32_Processor", "ProcessorId");

                if (retVal == "")
                {
                    retVal = _managementProperties.GetProperty("Win32_Processor", "Name");

                    if (retVal == "")
                    {
                        retVal = _managementProperties.GetProperty("Win32_Processor", "Manufacturer");
                    }

                    retVal += _managementProperties.GetProperty("Win32_Processor", "MaxClockSpeed");
                }
            }

            return retVal;
        }

        private string BaseId()
        {
            // Values are concatenated with no separator, so a property WMI does not report adds an
            // empty string.
            return _managementProperties.GetProperty("Win32_BaseBoard", "Model")
                + _managementProperties.GetProperty("Win32_BaseBoard", "Manufacturer")
                + _managementProperties.GetProperty("Win32_BaseBoard", "Name")
                + _managementProperties.GetProperty("Win32_BaseBoard", "SerialNumber");
        }
    }
}
