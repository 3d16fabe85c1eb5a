// Plain stand-in for Microsoft.AspNetCore.Hosting.WindowsServices (not available here). There is no
// Windows service host on this machine, so RunAsService runs the web host in the foreground.
namespace Microsoft.AspNetCore.Hosting.WindowsServices
{
	public static class WebHostWindowsServiceExtensions
	{
		/// <summary>
		/// Runs the host until it is shut down (Ctrl+C or SIGTERM), as host.Run() does.
		/// </summary>
		public static void RunAsService(this IWebHost host)
		{
			host.Run();
		}
	}
}
