/*
 * Restarts the host Windows service by asking WMI to launch a separate cmd process that stops and
 * then starts the PritaRel service. The reason is logged first. A process ID is logged only when
 * WMI reports that the create call succeeded.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Microsoft.Extensions.Logging;
using System;
using System.Management;

namespace PritaRel.Infrastructure.Services
{
    public class ApplicationLifecycleControl : IApplicationLifecycleControl, IInfrastructureService
    {
        private readonly ILogger<ApplicationLifecycleControl> _logger;

        public ApplicationLifecycleControl(ILogger<ApplicationLifecycleControl> logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void RestartService(string reason)
        {
            _logger.LogWarning($"Application requested restart within itself with reason: {reason}");

            // The stop and start run in their own process, so they are not tied to the lifetime of
            // the service being stopped.
            using (var wmiClass = new ManagementClass("Win32_Process"))
            {
                var hiddenWindow = new ManagementClass("Win32_ProcessStartup");
                hiddenWindow.Properties["CreateFlags"].Value = 8;

                var wmiClassParameters = wmiClass.GetMethodParameters("Create");
                // With "&&", the start runs only if the stop command succeeds.
                wmiClassParameters["CommandLine"] = @"cmd.exe /c ""net stop PritaRel && net start PritaRel""";
                wmiClassParameters["ProcessStartupInformation"] = hiddenWindow;
                var returnStatus = wmiClass.InvokeMethod("Create", wmiClassParameters, null);
                // A ReturnValue of 0 from Win32_Process.Create means the process was launched; any
                // other value is not logged.
                if (returnStatus != null && (uint)returnStatus.Properties["ReturnValue"].Value == 0)
                {
                    _logger.LogWarning($"Restarting service with Process ID: {returnStatus.Properties["ProcessId"].Value}");
                }
            }
        }
    }
}
