/*
 * Receives log entries posted as JSON and writes each message to the server's logger at the level
 * matching its severity.
 */
using Microsoft.AspNetCore.Mvc;             
using Microsoft.Extensions.Logging;

namespace PritaRel.Backend.Controllers
{
    [Route("api/log")]
    public class LogController : ControllerBase
    {
        private readonly ILogger<LogController> _logger;

        public LogController(ILogger<LogController> logger)
        {
            _logger = logger;
        }

        [HttpPost]
        public void InsertLog([FromBody] Item item)
        {
            // Severities other than Info, Warning and Error are dropped; the message is used as
            // the format template, so braces inside it are read as placeholders.
            switch (item.Severity)
            {
                case Severity.Info:
                    _logger.LogInformation(item.Message);
                    break;
                case Severity.Warning:
                    _logger.LogWarning(item.Message);
                    break;
                case Severity.Error:
                    _logger.LogError(item.Message);
                    break;
            }
        }

        public class Item
        {
            public string Message { get; set; }
            public Severity Severity { get; set; }
        }
    }
}
