/*
 * Keeps one in-memory switch for automatic sending of results, set and read through a plain setter
 * and getter; nothing stores it, so each run starts with it off.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;

namespace PritaRel.Application.Services
{
    ///<see cref="IAutoSendResultsService"/>
    internal class AutoSendResultsService : IAutoSendResultsService, ISingletonDependency
    {
        /// <summary>
        /// Starts false, so automatic sending stays off until SetAutoSendResultsEnabled(true) is
        /// called.
        /// </summary>
        private bool _autoSendResultsEnabled = false;
        
        public void SetAutoSendResultsEnabled(bool enabled)
        {
            _autoSendResultsEnabled = enabled;
        }

        public bool GetAutoSendResultsEnabled()
        {
            return _autoSendResultsEnabled;
        }
    }
}
