/*
 * Builds a hardware id from processor, BIOS and baseboard WMI properties and hashes it with
 * GetHash, computing it once per instance. Compared with StandardHardwareIdProvider it adds a BIOS
 * segment. A BIOS change such as a new version or release date therefore changes the hashed text,
 * and the text differs from the standard provider's for the same machine. The segments are joined
 * by newlines in the order CPU, BIOS, baseboard.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Shared.Extensions;

namespace PritaRel.Application.LicensingServer
{
    internal class StrictHardwareIdProvider : IHardwareIdProvider
    {
        private readonly IComputerManagementProperties _managementProperties;

        private string _hardwareId = string.Empty;

        public StrictHardwareIdProvider(IComputerManagementProperties managementProperties)
        {
            _managementProperties = managementProperties;
        }

        public string GetHardwareId()
        {
            if (string.IsNullOrEmpty(_hardwareId))
            {
                // The segment order is part of the hashed text, so reordering the segments changes
                // the text hashed for every machine.
                _hardwareId = (CpuId() + "\n" + BiosId() + "\n" + BaseId())
                    .GetHash();
            }

            return _hardwareId;
        }

        private string CpuId()
        {
            // Same fallback as the standard provider: UniqueId, then ProcessorId, then Name or
            // Manufacturer followed by MaxClockSpeed.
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

        private string BiosId()
        {
            // Six BIOS properties joined with no separator. Any property WMI does not report adds
            // an empty string.
            return _managementProperties.GetProperty("Win32_BIOS", "Manufacturer")
                + _managementProperties.GetProperty("Win32_BIOS", "SMBIOSBIOSVersion")
                + _managementProperties.GetProperty("Win32_BIOS", "IdentificationCode")
                + _managementProperties.GetProperty("Win32_BIOS", "SerialNumber")
                + _managementProperties.GetProperty("Win32_BIOS", "ReleaseDate")
                + _managementProperties.GetProperty("Win32_BIOS", "Version");
        }

        private string BaseId()
        {
            // The baseboard part matches the standard provider's BaseId, so only the CPU and BIOS
            // segments set the two providers apart.
            return _managementProperties.GetProperty("Win32_BaseBoard", "Model")
                + _managementProperties.GetProperty("Win32_BaseBoard", "Manufacturer")
                + _managementProperties.GetProperty("Win32_BaseBoard", "Name")
                + _managementProperties.GetProperty("Win32_BaseBoard", "SerialNumber");
        }
    }
}
