/*
 * Each run builds a two-field anonymous object, serializes it with Json.NET, encodes it as UTF-8
 * and sends it as a single UDP datagram. Nothing is received and no state is kept between runs.
 * The target address is parsed again on every run, so a changed option value is not picked up,
 * because only the value captured at construction is used.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace PritaRel.Application.BackgroundJobs
{
    /// <summary>
    /// Once a minute this sends the application's title and IPv4 address as UDP JSON on port 9091
    /// to the address set in ApplicationOptions.BroadcastAddress (the LAN broadcast address, or
    /// 127.0.0.1). The address it announces uses port 9090.
    /// </summary>
    internal class BroadcastApplicationInfoJob : IRecurringJob
    {
        private const int Port = 9090;
        private const int BroadcastPort = 9091;
        private readonly ICronHelper _cronHelper;
        private readonly ILogger<BroadcastApplicationInfoJob> _logger;
        private readonly ApplicationOptions _applicationOptions;

        public BroadcastApplicationInfoJob(ICronHelper cronHelper,
            ILogger<BroadcastApplicationInfoJob> logger, IOptions<ApplicationOptions> applicationOptions)
        {
            _cronHelper = cronHelper;
            _logger = logger;
            _applicationOptions = applicationOptions.Value;
        }

        /// <summary>
        /// This method is not async: it returns the send task directly. Only exceptions thrown
        /// synchronously are caught and logged, such as a FormatException from IPAddress.Parse for
        /// a malformed BroadcastAddress. A fault reported later through the returned task reaches
        /// the caller instead.
        /// </summary>
        public Task ExecuteAsync(object payload)
        {
            try
            {
                var udpClient = new UdpClient();
                var endPoint = new IPEndPoint(IPAddress.Parse(_applicationOptions.BroadcastAddress), BroadcastPort);
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                {
                    title = "PritaRel 2",
                    address = GetCurrentAddress()
                }));
                return udpClient.SendAsync(bytes, bytes.Length, endPoint);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception.ToString());
            }

            // Reached only after a logged exception, so the scheduler gets a completed task rather
            // than a fault.
            return Task.CompletedTask;
        }

        public string GetCronExpression() => _cronHelper.MinuteInterval(1);

        private string GetCurrentAddress()
        {
            foreach (var ipAddress in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork) return $"{ipAddress}:{Port}";
            }

            return null;
        }
    }
}
